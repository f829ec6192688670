/*
 * The loading animation (CustomLoading): the frame picture shown now, which the view changes in turn.
 */
using System;
using System.ComponentModel;

namespace MobileApi.Comun.BindingModels
{
    public class CustomLoadingBinding : INotifyPropertyChanged
    {
        string _ImageSource { get; set; }

        public string ImageSource
        {
            get => _ImageSource;
            set
            {
                if (_ImageSource != value)
                {
                    _ImageSource = value;
                    OnPropertyChanged(nameof(ImageSource));
                }
            }
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
