/*
 * Base of the menu and list page bindings: the page sets MenuOrientation from its size, and the content margin
 * (MenuMargin) follows it, leaving room at the sides when the screen lies horizontal.
 */
using MobileApi.Comun.Enums;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class MenuBaseBinding : INotifyPropertyChanged
    {
        ScreenOrientation _MenuOrientation { get; set; }

        public ScreenOrientation MenuOrientation
        {
            get => _MenuOrientation;
            set
            {
                if (_MenuOrientation != value)
                {
                    _MenuOrientation = value;
                    OnPropertyChanged(nameof(MenuOrientation));
                    OnPropertyChanged(nameof(MenuMargin));
                }
            }
        }

        public Thickness MenuMargin => MenuOrientation == ScreenOrientation.Horizontal ? new Thickness(30, 0, 30, 0) : new Thickness(0);

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
