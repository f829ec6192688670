using MobileApi.Comun.Enums;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MobileApi.Comun.BindingModels
{
    public class ClandestinosCheckListPageBinding : INotifyPropertyChanged
    {
        bool _IsLoading { get; set; }

        public CustomHeaderBinding ClandestinesHeader { get; set; }
        public string CheckListHeader { get; set; }
        public string NoDataFound { get; set; }
        public CustomButtonWithPictureBinding SendButton { get; set; }

        public List<ClandestineCheckViewBinding> RepeaterSource { get; set; }

        public bool IsLoading
        {
            get => _IsLoading;
            set
            {
                _IsLoading = value;
                ChangeAllProperties();
            }
        }

        public bool IsLoadedWithData => !IsLoading && RepeaterSource.Count > 0;

        public bool IsLoadedWithoutData => !IsLoading && RepeaterSource.Count == 0;

        public ClandestinosCheckListPageBinding()
        {
            ClandestinesHeader = new CustomHeaderBinding(Translations.clandestinos, LocalResources.clandestinos);
            CheckListHeader = Translations.checklist_clandestinos;
            NoDataFound = Translations.no_hay_checklist;
            SendButton = new CustomButtonWithPictureBinding(Translations.btn_send_via_email, LocalResources.mail);
            RepeaterSource = new List<ClandestineCheckViewBinding>();
            IsLoading = true;
        }

        public void LoadRepeaterSource(List<ClandestinesCheckModel> checks, LogedAccountClass account)
        {
            RepeaterSource = checks.Select(x => new ClandestineCheckViewBinding(x, account)).ToList();
            IsLoading = false;
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        private void ChangeAllProperties()
        {
            OnPropertyChanged(nameof(RepeaterSource));
            OnPropertyChanged(nameof(IsLoading));
            OnPropertyChanged(nameof(IsLoadedWithData));
            OnPropertyChanged(nameof(IsLoadedWithoutData));
        }
        #endregion
    }
}
