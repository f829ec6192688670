using MobileApi.Traducciones;
using System;
using System.ComponentModel;

namespace MobileApi.Comun.BindingModels
{
    public class CardReadingPageBinding : INotifyPropertyChanged
    {
        string _ProgressText { get; set; }
        string _FinishText { get; set; }
        bool? _Succes { get; set; }

        public string ProgressText
        {
            get => _ProgressText;
            set
            {
                if (_ProgressText != value)
                {
                    _ProgressText = value;
                    OnPropertyChanged(nameof(ProgressText));
                }
            }
        }

        public string FinishText
        {
            get => _FinishText;
            set
            {
                if (_FinishText != value)
                {
                    _FinishText = value;
                    OnPropertyChanged(nameof(FinishText));
                }
            }
        }

        /// <summary>
        /// Until it is set the reading is in progress; once set the page shows the result.
        /// </summary>
        public bool Succes
        {
            get => _Succes == true;
            set
            {
                _Succes = value;
                ChangeAllProperties();
            }
        }

        public bool IsInProgress => !_Succes.HasValue;

        public bool IsFinishedVisible => _Succes.HasValue;

        public bool IsSuccesVisible => _Succes == true;

        public bool IsFailVisible => _Succes == false;

        public CardReadingPageBinding()
        {
            ProgressText = Translations.read_card;
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        private void ChangeAllProperties()
        {
            OnPropertyChanged(nameof(Succes));
            OnPropertyChanged(nameof(IsInProgress));
            OnPropertyChanged(nameof(IsFinishedVisible));
            OnPropertyChanged(nameof(IsSuccesVisible));
            OnPropertyChanged(nameof(IsFailVisible));
        }
        #endregion
    }

    public class TachoDownloadingPageBinding : CardReadingPageBinding
    {
        public TachoDownloadingPageBinding()
        {
            ProgressText = Translations.reading_tacho;
        }
    }
}
