/*
 * Holds the side-menu texts and the current state's name and colour. Either setter raises change
 * notifications for both State and StateColor, so the label and its colour refresh together.
 */
using MobileApi.Traducciones;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MobileApi.Comun.BindingModels
{
    public class CustomMenuBinding : INotifyPropertyChanged
    {
        public String Info { get; set; }
        public String CambiarConductor { get; set; }

        string _StateColor { get; set; }
        string _State { get; set; }

        /// <summary>
        /// Assigning an equal value raises nothing; a new value notifies both names.
        /// </summary>
        public string StateColor
        {
            get => _StateColor;
            set
            {
                if (_StateColor != value)
                {
                    _StateColor = value;
                    OnPropertyChanged("StateColor");
                    OnPropertyChanged("State");
                }
            }
        }
        public String State
        {
            get => _State;
            set
            {
                if (_State != value)
                {
                    _State = value;
                    OnPropertyChanged("StateColor");
                    OnPropertyChanged("State");
                }
            }
        }
        
        
        /// <summary>
        /// selectedState is dereferenced directly, so it must not be null.
        /// </summary>
        public CustomMenuBinding(SelectedStateModel selectedState)
        {
            Info = Translations.info;
            CambiarConductor = Translations.change_user_data;
            // State is set before StateColor, and each assignment raises both notifications.
            State = selectedState.StateName;
            StateColor = selectedState.HexColor;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
