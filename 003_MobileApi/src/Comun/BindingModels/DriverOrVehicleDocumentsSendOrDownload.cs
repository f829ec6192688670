/*
 * Builds one row of a driver or vehicle document list. The row has send and open buttons, a
 * read-and-accept button, a title with a fallback description, and an orientation that picks which
 * of two layouts shows. The constructor sets all of these from the document, the page type and the
 * device type. After that, only Orientation changes. Its setter raises notifications for itself
 * and both layout flags, because the flags are computed from it.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class DriverOrVehicleDocumentsSendOrDownload : DriverOrVehicleDocumentsBinding, INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// Both buttons are expression-bodied, so every read builds a new binding, and nothing set
        /// on one instance is kept.
        /// </summary>
        public CustomButtonWithPictureBinding SendButton => new CustomButtonWithPictureBinding(Translations.btn_send_via_email, MobileApi.Comun.Enums.LocalResources.mail);
        public CustomButtonWithPictureBinding DownloadButton => new CustomButtonWithPictureBinding(Translations.btn_open_file, MobileApi.Comun.Enums.LocalResources.file_icon);
        public CustomButtonWithPictureBinding ConfirmAndRead { get; set; }
        public FileDescriptionBinding FileDescription { get; set; }
        ScreenOrientation _Orientation { get; set; }
        public ScreenOrientation Orientation
        {
            get => _Orientation;
            set
            {
                if (value != _Orientation)
                {
                    _Orientation = value;
                    NotifyAll();
                }
            }
        }

        public bool VerticalLayoutVisible => Orientation == ScreenOrientation.Vertical;
        public bool HorizontalLayoutVisible => Orientation == ScreenOrientation.Horizontal;

        #endregion Public Properties

        public DriverOrVehicleDocumentsSendOrDownload(DocumentsPageType type, DocumentWithSizeModel document, DeviceType deviceType) : base(type)
        {
            var description = document.Description == null ? string.Empty : document.Description;
            // Size formatted with three decimals in the current culture, e.g. 3 gives "3.000",
            // then "3 MB"; 2.5 gives "2.500", then "2,500 MB".
            var defaultDescription = string.Format("{0} MB", document.Size.ToString("N3").Replace(".000", "").Replace(".", ","));

            // A null or empty description falls back to the size text.
            FileDescription = new FileDescriptionBinding(document.PdfName, description != string.Empty ? description : defaultDescription);

            // Starts as NotAllocated, so neither layout flag is true until the view sets a real
            // orientation.
            Orientation = MobileApi.Comun.Enums.ScreenOrientation.NotAllocated;

            // The button shows only on Android for driver documents, and stays enabled only while
            // the document is not yet read and accepted.
            var confirmAndReadVisible = deviceType == DeviceType.Android && type == DocumentsPageType.Driver;
            var confirmAndReadEnabled = !document.LeidoYAceptado;
            ConfirmAndRead = new CustomButtonWithPictureBinding(Translations.leer_y_aceptar, LocalResources.tick_black, confirmAndReadVisible, confirmAndReadEnabled);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Raises all three names because the two visibility flags derive from Orientation and have
        /// no setters of their own.
        /// </summary>
        void NotifyAll()
        {
            OnPropertyChanged("Orientation");
            OnPropertyChanged("VerticalLayoutVisible");
            OnPropertyChanged("HorizontalLayoutVisible");
        }
        #endregion
    }
}
