/*
 * A button with a picture and a text (CustomButtonWithPicture). The constructors take the visibility and either
 * the text alignment or the enabled state; both default to a visible, enabled button with centred text.
 */
using MobileApi.Comun.Enums;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class CustomButtonWithPictureBinding : INotifyPropertyChanged
    {
        bool _Visible { get; set; }
        bool _Enabled { get; set; }
        string _Text { get; set; }

        public LocalResources Source { get; set; }

        public TextAlignment TextTextAlignment { get; set; }

        public Thickness FramePadding => CommonRepository.IsLowQuality() ? new Thickness(0) : new Thickness(1);

        public string Text
        {
            get => _Text;
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    OnPropertyChanged(nameof(Text));
                }
            }
        }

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

        public CustomButtonWithPictureBinding(string text, LocalResources source) : this(text, source, true)
        {
        }

        public CustomButtonWithPictureBinding(string text, LocalResources source, bool visible) : this(text, source, visible, true)
        {
        }

        public CustomButtonWithPictureBinding(string text, LocalResources source, bool visible, TextAlignment textAlignment) : this(text, source, visible, true)
        {
            TextTextAlignment = textAlignment;
        }

        public CustomButtonWithPictureBinding(string text, LocalResources source, bool visible, bool enabled)
        {
            Text = text;
            Source = source;
            Visible = visible;
            Enabled = enabled;
            TextTextAlignment = TextAlignment.Center;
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
