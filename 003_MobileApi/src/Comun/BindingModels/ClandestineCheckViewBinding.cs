/*
 * One clandestine-migrant check: a row of the checks list (with its selection for sending by
 * e-mail) and the data that the check form edits.
 */
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Models;
using System;
using System.ComponentModel;

namespace MobileApi.Comun.BindingModels
{
    public class ClandestineCheckViewBinding : INotifyPropertyChanged
    {
        bool _IsChecked { get; set; }

        public ClandestinesCheckModel Check { get; set; }

        public LogedAccountClass Account { get; set; }

        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        public long NFAX => Check.NFAX;

        public DateTime CreationDate => Check.CreationDate;

        public string CreationDateString => Check.CreationDate.ToString("dd/MM/yyyy HH:mm");

        public string CheckTypeString => ((ClandestineCheckEnum)Check.CheckType).ToString();

        public string VehicleName => string.IsNullOrEmpty(Check.TrailerLabel) ? Check.VehicleLabel : $"{Check.VehicleLabel} / {Check.TrailerLabel}";

        public string PlaceOfLoad => Check.PlaceOfLoad;

        public ClandestineCheckViewBinding(ClandestinesCheckModel check, LogedAccountClass account)
        {
            Check = check;
            Account = account;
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
