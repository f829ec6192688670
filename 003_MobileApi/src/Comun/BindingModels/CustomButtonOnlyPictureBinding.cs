/*
 * A picture-only button (CustomButtonOnlyPicture): its image, visibility and enabled state.
 */
using MobileApi.Comun.Enums;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class CustomButtonOnlyPictureBinding : INotifyPropertyChanged
    {
        bool _Visible { get; set; }
        bool _Enabled { get; set; }

        public LocalResources Source { get; set; }

        public Thickness FramePadding => CommonRepository.IsLowQuality() ? new Thickness(0) : new Thickness(1);

        public bool Visible
        {
            get => _Visible;
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;
                    OnPropertyChanged(nameof(Visible));
                }
            }
        }

        public bool Enabled
        {
            get => _Enabled;
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    OnPropertyChanged(nameof(Enabled));
                }
            }
        }

        public CustomButtonOnlyPictureBinding(LocalResources source)
        {
            Source = source;
            Visible = true;
            Enabled = true;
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
