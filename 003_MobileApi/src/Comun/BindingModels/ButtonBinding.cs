/*
 * A text-and-visibility binding for a button. Each setter ignores equal values and otherwise
 * raises notifications for both isVisible and Text. The single-argument constructor makes the
 * button visible; the other takes visibility explicitly.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MobileApi.Comun.BindingModels
{
    public class ButtonBinding : INotifyPropertyChanged
    {
        bool _isVisible { get; set; }
        string _Text { get; set; }

        public bool isVisible
        {
            get => _isVisible;
            set
            {
                // Comparing first avoids notifications when the value is unchanged.
                if(_isVisible != value)
                {
                    _isVisible = value;
                    ChangeAllProperties();
                }
            }
        }
        public String Text
        {
            get => _Text;
            set
            {
                if(_Text != value)
                {
                    _Text = value;
                    ChangeAllProperties();
                }
            }
        }

        public ButtonBinding(string text)
        {
            // This constructor always makes the button visible.
            this.isVisible = true;
            this.Text = text;
        }
        public ButtonBinding(bool isVisible, string text)
        {
            this.isVisible = isVisible;
            this.Text = text;
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Notifies both names whichever property changed, so bound views refresh text and
        /// visibility together.
        /// </summary>
        private void ChangeAllProperties()
        {
            OnPropertyChanged("isVisible");
            OnPropertyChanged("Text");
        }
        #endregion
    }
}
