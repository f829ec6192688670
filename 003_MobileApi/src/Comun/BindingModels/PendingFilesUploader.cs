/*
 * Progress of the pending files upload: how many files are waiting, how many went up and how many
 * failed. The page counts each file into Succes or Fail; the upload is finished once every file is
 * counted.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using System;
using System.ComponentModel;

namespace MobileApi.Comun.BindingModels
{
    public class PendingFilesUploader : INotifyPropertyChanged
    {
        bool _Started { get; set; }
        int _Succes { get; set; }
        int _Fail { get; set; }

        public CustomHeaderBinding Header { get; set; }

        public CustomButtonWithPictureBinding Button { get; set; }

        public int TotalIndex { get; set; }

        public bool Started
        {
            get => _Started;
            set
            {
                if (_Started != value)
                {
                    _Started = value;
                    Button.Visible = !value && TotalIndex > 0;
                    ChangeAllProperties();
                }
            }
        }

        public int Succes
        {
            get => _Succes;
            set
            {
                if (_Succes != value)
                {
                    _Succes = value;
                    ChangeAllProperties();
                }
            }
        }

        public int Fail
        {
            get => _Fail;
            set
            {
                if (_Fail != value)
                {
                    _Fail = value;
                    ChangeAllProperties();
                }
            }
        }

        public string MainMessage => TotalIndex == 0 ? Translations.no_files_in_queue : $"{Translations.pending_files}: {TotalIndex}";

        public bool ShowMainMassage => !Started;

        public bool Finished => Started && Succes + Fail >= TotalIndex;

        public bool FinishedCorrectly => Finished && Fail == 0;

        public bool FinishedWithErrors => Finished && Fail > 0;

        public double BarProgress => TotalIndex == 0 ? 0 : (double)(Succes + Fail) / TotalIndex;

        public string ProcessText => $"{Translations.files_sending} {Succes + Fail}/{TotalIndex}";

        public string FinalMessage => Fail == 0 ? Translations.file_sended_to_service + $" {Succes}" : string.Format(Translations.files_sending_error_f, Fail);

        public PendingFilesUploader(int filesCount)
        {
            TotalIndex = filesCount;
            Header = new CustomHeaderBinding(Translations.pending_files, LocalResources.send);
            Button = new CustomButtonWithPictureBinding(Translations.btn_upload, LocalResources.send, filesCount > 0);
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        private void ChangeAllProperties()
        {
            OnPropertyChanged(nameof(Started));
            OnPropertyChanged(nameof(Succes));
            OnPropertyChanged(nameof(Fail));
            OnPropertyChanged(nameof(ShowMainMassage));
            OnPropertyChanged(nameof(Finished));
            OnPropertyChanged(nameof(FinishedCorrectly));
            OnPropertyChanged(nameof(FinishedWithErrors));
            OnPropertyChanged(nameof(BarProgress));
            OnPropertyChanged(nameof(ProcessText));
            OnPropertyChanged(nameof(FinalMessage));
        }
        #endregion
    }
}
