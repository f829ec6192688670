/*
 * Builds the posted-driver country menu with one button per country plus IMI, Others and offline
 * documents. The constructor works out once whether the account has a usable driver and vehicle
 * and stores both in DriverIsEnabled and VehicleIsEnabled. ChangeConnection reads those stored
 * flags to set every button's Visible for the current connection. The constructor does not check
 * connectivity, so visibility only matches the connection after ChangeConnection is called.
 */
namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.SqLite.Tables;
    using MobileApi.Traducciones;
    using MobileApi.WS.Models.FileDownlod;

    public class PostedDriverMenuBinding : MenuBaseBinding
    {
        public CustomButtonForPostedDriverBinding Germany { get; set; }

        public CustomButtonForPostedDriverBinding France { get; set; }

        public CustomButtonForPostedDriverBinding Italy { get; set; }

        public CustomButtonForPostedDriverBinding Austria { get; set; }

        public CustomButtonForPostedDriverBinding CzechRepublic { get; set; }

        public CustomButtonForPostedDriverBinding Finland { get; set; }

        public CustomButtonForPostedDriverBinding Belgium { get; set; }

        public CustomButtonForPostedDriverBinding Netherlands { get; set; }

        public CustomButtonForPostedDriverBinding UK { get; set; }

        public CustomButtonForPostedDriverBinding Poland { get; set; }

        public CustomButtonForPostedDriverBinding Denmark { get; set; }

        public CustomButtonForPostedDriverBinding Norway { get; set; }

        public CustomButtonForPostedDriverBinding UK_Covid { get; set; }

        public CustomButtonForPostedDriverBinding London_LEZ { get; set; }

        public CustomButtonForPostedDriverBinding London_DVS { get; set; }

        /// <summary>
        /// Declared as the picture-button type, while Imi and Others are assigned posted-driver
        /// buttons below.
        /// </summary>
        public CustomButtonWithPictureBinding OfflineDocuments { get; set; }

        public CustomButtonWithPictureBinding Imi { get; set; }

        public CustomButtonWithPictureBinding Others { get; set; }

        public bool DriverIsEnabled { get; set; }

        public bool VehicleIsEnabled { get; set; }

        /// <summary>
        /// A null account is tolerated here and simply disables both flags.
        /// </summary>
        public PostedDriverMenuBinding(LogedAccountClass logedAccount)
        {
            // A driver is usable only if the account and driver are non-null, the driver is not
            // IsUnknown and its ID is not -1. The vehicle follows the same rule.
            var enableDriver = logedAccount != null && logedAccount.AsignedDriver != null && !logedAccount.AsignedDriver.IsUnknown && logedAccount.AsignedDriver.ID != -1;
            var enableVehicle = logedAccount != null && logedAccount.AsignedVehicle != null && !logedAccount.AsignedVehicle.IsUnknown && logedAccount.AsignedVehicle.ID != -1;

            // This first group is created with true as the third argument. London_LEZ and
            // London_DVS depend on the vehicle flag, and the rest of the group depends on the
            // driver flag.
            this.Germany = new CustomButtonForPostedDriverBinding(Translations.btn_german_docs, LocalResources.flag_de, true, enableDriver);
            this.France = new CustomButtonForPostedDriverBinding(Translations.btn_french_docs, LocalResources.flag_fr, true, enableDriver);
            this.Italy = new CustomButtonForPostedDriverBinding(Translations.btn_italian_docs, LocalResources.flag_it, true, enableDriver);
            this.Austria = new CustomButtonForPostedDriverBinding(Translations.btn_austrian_docs, LocalResources.flag_at, true, enableDriver);
            this.CzechRepublic = new CustomButtonForPostedDriverBinding(Translations.btn_czech_docs, LocalResources.flag_cz, true, enableDriver);
            this.Netherlands = new CustomButtonForPostedDriverBinding(Translations.Netherlands, LocalResources.flag_nl, true, enableDriver);
            // These two captions are literal text, not translations.
            this.London_LEZ = new CustomButtonForPostedDriverBinding("London LEZ", LocalResources.flag_uk, true, enableVehicle, false);
            this.London_DVS = new CustomButtonForPostedDriverBinding("London DVS", LocalResources.flag_uk, true, enableVehicle, false);
            this.OfflineDocuments = new CustomButtonWithPictureBinding(Translations.documentos_ofline, LocalResources.file_icon, false);
            this.Imi = new CustomButtonForPostedDriverBinding("IMI", LocalResources.flag_eu, true, enableDriver);
            this.Others = new CustomButtonForPostedDriverBinding(Translations.Others, LocalResources.others_flag, true, enableDriver);
            this.UK_Covid = new CustomButtonForPostedDriverBinding($"{Translations.uk} COVID", LocalResources.flag_uk, false, enableDriver, true, true);

            // This second group is created with false. Poland and UK depend on the vehicle flag,
            // and the others depend on the driver flag.
            this.Denmark = new CustomButtonForPostedDriverBinding(Translations.Denmark, LocalResources.flag_dk, false, enableDriver);
            this.Finland = new CustomButtonForPostedDriverBinding(Translations.btn_finland_docs, LocalResources.flag_fi, false, enableDriver);
            this.Poland = new CustomButtonForPostedDriverBinding(Translations.Poland, LocalResources.flag_pl, false, enableVehicle, false);
            this.Belgium = new CustomButtonForPostedDriverBinding(Translations.btn_belgium_docs, LocalResources.flag_be, false, enableDriver);
            this.UK = new CustomButtonForPostedDriverBinding(Translations.uk, LocalResources.flag_uk, false, enableVehicle, false);
            this.Norway = new CustomButtonForPostedDriverBinding(Translations.noruega, LocalResources.flag_no, false, enableDriver, true, true);

            // Kept so that ChangeConnection can apply them later without the account.
            this.DriverIsEnabled = enableDriver;
            this.VehicleIsEnabled = enableVehicle;
        }

        /// <summary>
        /// Online, the first-group buttons follow their driver or vehicle flag and the offline
        /// button is hidden. Offline, only the offline button is shown.
        /// </summary>
        public void ChangeConnection()
        {
            if (CommonRepository.HasInternet())
            {
                this.Germany.Visible = this.DriverIsEnabled;
                this.France.Visible = this.DriverIsEnabled;
                this.Italy.Visible = this.DriverIsEnabled;
                this.Austria.Visible = this.DriverIsEnabled;
                this.CzechRepublic.Visible = this.DriverIsEnabled;
                this.Netherlands.Visible = this.DriverIsEnabled;
                this.Imi.Visible = this.DriverIsEnabled;
                this.London_LEZ.Visible = this.VehicleIsEnabled;
                this.London_DVS.Visible = this.VehicleIsEnabled;
                this.Others.Visible = this.DriverIsEnabled;
                this.OfflineDocuments.Visible = false;

                // In the online case, UK_Covid, Denmark, Finland, Poland, Belgium, UK and Norway
                // are hidden regardless of the flags.
                this.UK_Covid.Visible = false;
                this.Denmark.Visible = false;
                this.Finland.Visible = false;
                this.Poland.Visible = false;
                this.Belgium.Visible = false;
                this.UK.Visible = false;
                this.Norway.Visible = false;

                return;
            }

            // Without a connection, all country, IMI and Others buttons are hidden even when a
            // driver or vehicle is assigned.
            this.OfflineDocuments.Visible = true;
            this.Germany.Visible = false;
            this.France.Visible = false;
            this.Italy.Visible = false;
            this.Austria.Visible = false;
            this.CzechRepublic.Visible = false;
            this.Finland.Visible = false;
            this.Belgium.Visible = false;
            this.Netherlands.Visible = false;
            this.Denmark.Visible = false;
            this.Norway.Visible = false;
            this.UK_Covid.Visible = false;
            this.UK.Visible = false;
            this.Poland.Visible = false;
            this.London_LEZ.Visible = false;
            this.London_DVS.Visible = false;
            this.Imi.Visible = false;
            this.Others.Visible = false;
        }
    }
}
