/*
 * The popup (PopUpView): the caller fills the type, texts, buttons and tasks; the rest is derived from them. The
 * type picks the header picture (the driver slot's one for DriverSlot); ButtonsType picks Yes/No (YesNo,
 * NoOrAcept), a single closing button (Ok, Cancel) or none (Nothing). A picture (ImgArray) is shown as a preview,
 * a table (TableItems) with the description below it. AutoCloseSeconds closes the popup by itself.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using MobileApi.WS.Models.DeviceConfiguration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class PopUpPageBinding : INotifyPropertyChanged
    {
        public PopUpType PopUpType { get; set; }

        public PopUpButtonsType ButtonsType { get; set; }

        public string Tittle { get; set; }

        public string Description { get; set; }

        public bool AutoClose { get; set; }

        public int? AutoCloseSeconds { get; set; }

        public DrivingType? DriverSlot { get; set; }

        public byte[] ImgArray { get; set; }

        public List<TableItemRepeater> TableItems { get; set; }

        public Task YesTask { get; set; }

        public Task NoTask { get; set; }

        public bool HasAutomaticClose => AutoCloseSeconds.HasValue && AutoCloseSeconds.Value > 0;

        public bool IsTittleVisible => !string.IsNullOrEmpty(Tittle);

        public bool ImiDescVisible => TableItems != null && TableItems.Count > 0;

        public bool ShowText => !ImiDescVisible && !string.IsNullOrEmpty(Description);

        public string LastInfo => ImiDescVisible ? Description : string.Empty;

        public TextType DescriptionTextType => TextType.Text;

        public bool IsPicturePreview => ImgArray != null && ImgArray.Length > 0;

        public ImageSource ImagePreviewSource => IsPicturePreview ? ImageSource.FromStream(() => new MemoryStream(ImgArray)) : null;

        public LocalResources HeaderSource
        {
            get
            {
                switch (PopUpType)
                {
                    case PopUpType.Warn:
                    case PopUpType.ImiPendingCert:
                        return LocalResources.warning;
                    case PopUpType.Error:
                        return LocalResources.error;
                    case PopUpType.Driver:
                        return LocalResources.driver_menu;
                    case PopUpType.DriverCovid:
                        return LocalResources.driver_covid;
                    case PopUpType.Vehicle:
                        return LocalResources.vehicle_menu;
                    case PopUpType.Trailer:
                        return LocalResources.trailer_menu;
                    case PopUpType.Cargo:
                        return LocalResources.cargas;
                    case PopUpType.Permissions:
                        return LocalResources.gps;
                    case PopUpType.RestartPermissions:
                        return LocalResources.restart_phone;
                    case PopUpType.CountryChanged:
                        return LocalResources.frontera;
                    case PopUpType.DriverSlot:
                        return DriverSlot == DrivingType.CoDriver ? LocalResources.second_driver : LocalResources.first_driver;
                    default:
                        return LocalResources.info;
                }
            }
        }

        public bool HeaderVisible => !IsPicturePreview;

        public double HeaderWidthRequest => 60;

        public double HeaderHeightRequest => 60;

        public bool IsYesNo => ButtonsType == PopUpButtonsType.YesNo || ButtonsType == PopUpButtonsType.NoOrAcept;

        public bool IsCloseable => ButtonsType == PopUpButtonsType.Ok || ButtonsType == PopUpButtonsType.Cancel;

        public CustomButtonBinding YesButton => new CustomButtonBinding(ButtonsType == PopUpButtonsType.NoOrAcept ? Translations.OK : Translations.yes, 50);

        public CustomButtonBinding NoButton => new CustomButtonBinding(Translations.no, 50);

        public CustomButtonBinding CloseButtonText => new CustomButtonBinding(ButtonsType == PopUpButtonsType.Cancel ? Translations.cancel : Translations.OK, 50);

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
