/*
 * A text button (CustomButton): text, height, visibility and enabled state. Visible and Enabled notify their own
 * names, so the view can repaint the enabled/disabled background.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class CustomButtonBinding : INotifyPropertyChanged
    {
        bool _Visible { get; set; }
        bool _Enabled { get; set; }

        public string Text { get; set; }

        public int Height { get; set; }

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

        public CustomButtonBinding(string text) : this(text, 80)
        {
        }

        public CustomButtonBinding(string text, int height)
        {
            Text = text;
            Height = height;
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
