using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using System;
using System.ComponentModel;

namespace MobileApi.Comun.BindingModels
{
    public class ZalsalorMovementsPageBinding : INotifyPropertyChanged
    {
        string _HeaderText { get; set; }

        public string HeaderText
        {
            get => _HeaderText;
            set
            {
                if (_HeaderText != value)
                {
                    _HeaderText = value;
                    OnPropertyChanged(nameof(HeaderText));
                    OnPropertyChanged(nameof(Header));
                }
            }
        }

        public CustomHeaderBinding Header => new CustomHeaderBinding(HeaderText, LocalResources.card);

        public string NoMovements { get; set; }

        public string LoadingText { get; set; }

        public ZalsalorMovementsPageBinding(int cardId)
        {
            HeaderText = $"{Translations.btn_movemennts_invoices} {cardId}";
            NoMovements = Translations.no_expenses;
            LoadingText = Translations.updating_card_movements_list;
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
