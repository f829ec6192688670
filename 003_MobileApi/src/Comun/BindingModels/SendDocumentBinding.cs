/*
 * Holds the state of the attach-a-document panel: the source labels, the comment placeholder, the
 * chosen file and the send button. Setting File to a new value shows the send button if the file
 * is non-null. It then raises notifications for the file-derived properties and the button, so the
 * view can switch between its no-file and has-file states.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class SendDocumentBinding : INotifyPropertyChanged
    {

        #region Getters Setters
        public string Header { get; set; }
        public CustomButtonBinding Camera { get; set; }
        public CustomButtonBinding Galery { get; set; }
        public string PlaceHolder { get; set; }
        FileWithName _File { get; set; }
        public FileWithName File
        {
            get => _File;
            set
            {
                if (_File != value)
                {
                    _File = value;
                    // Only a non-null file makes the button visible; setting File back to null
                    // leaves it visible.
                    if (value != null && Button != null)
                    {
                        Button.Visible = true;
                    }
                    AllPropertiesChanged();
                }
            }
        }
        /// <summary>
        /// Empty string when no file is chosen.
        /// </summary>
        public String FileName => File == null ? string.Empty : File.Name;
        public CustomButtonWithPictureBinding Button { get; set; }

        public bool HasFile => File != null;

        public bool HasNotFile => !HasFile;

        /// <summary>
        /// Computed on every read and never notified, so it reflects the low-quality setting at the
        /// time of binding.
        /// </summary>
        public Thickness Padding => CommonRepository.IsLowQuality() ? new Thickness(0) : new Thickness(1);

        #endregion

        public SendDocumentBinding()
        {
            Header = Translations.select_source;
            Camera = new CustomButtonBinding(Translations.camera);
            Galery = new CustomButtonBinding(Translations.storage);
            PlaceHolder = Translations.comment;
            // Created with false; the File setter is what later sets Visible to true.
            Button = new CustomButtonWithPictureBinding(Translations.send_document, LocalResources.send, false);
        }

        #region INotify

        /// <summary>
        /// Button is included because the File setter may have changed its visibility.
        /// </summary>
        void AllPropertiesChanged()
        {
            OnPropertyChanged("HasFile");
            OnPropertyChanged("FileName");
            OnPropertyChanged("HasNotFile");
            OnPropertyChanged("Button");
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
