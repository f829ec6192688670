/*
 * Builds the documentation menu buttons for driver, vehicle, trailer and offline documents from
 * the logged account. HasInternet switches between the two layouts. Online, it shows the three
 * entity buttons that have an assigned entity. Offline, it shows only the offline button.
 */
namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.SqLite.Tables;
    using MobileApi.Traducciones;

    public class DocumentationMenuBinding : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding DriverDocuments { get; set; }
        public CustomButtonWithPictureBinding VehicleDocuments { get; set; }
        public CustomButtonWithPictureBinding TrailerDocuments { get; set; }
        public CustomButtonWithPictureBinding OfflineDocuments { get; set; }

        public DocumentationMenuBinding(LogedAccountClass loged)
        {
            // Driver and vehicle count as assigned when not IsUnknown. A trailer counts as
            // assigned unless it is null or its ID is -1.
            var hasDriver = !loged.AsignedDriver.IsUnknown;
            var hasVehicle = !loged.AsignedVehicle.IsUnknown;
            var hasTrailer = !(loged.AsignedTrailer == null || loged.AsignedTrailer.ID == -1);

            this.DriverDocuments = new CustomButtonWithPictureBinding(Translations.btn_driver_docs, LocalResources.driver_menu, hasDriver);
            this.VehicleDocuments = new CustomButtonWithPictureBinding(Translations.btn_vehicle_docs, LocalResources.vehicle_menu, hasVehicle);
            this.TrailerDocuments = new CustomButtonWithPictureBinding(Translations.btn_trailer_docs, LocalResources.trailer_menu, hasTrailer);
            // The offline button is always created with false. Only HasInternet turns it on.
            this.OfflineDocuments = new CustomButtonWithPictureBinding(Translations.documentos_ofline, LocalResources.file_icon, false);
        }

        /// <summary>
        /// Takes the account again and recomputes the three flags, so changes to the assignments
        /// since construction are picked up.
        /// </summary>
        public void HasInternet(LogedAccountClass loged)
        {
            var hasDriver = !loged.AsignedDriver.IsUnknown;
            var hasVehicle = !loged.AsignedVehicle.IsUnknown;
            var hasTrailer = !(loged.AsignedTrailer == null || loged.AsignedTrailer.ID == -1);

            // With a connection, the offline button is hidden and each entity button follows its
            // assignment flag, then the method returns early.
            if (CommonRepository.HasInternet())
            {
                this.DriverDocuments.Visible = hasDriver;
                this.VehicleDocuments.Visible = hasVehicle;
                this.TrailerDocuments.Visible = hasTrailer;
                this.OfflineDocuments.Visible = false;
                return;
            }

            // Without a connection, all three entity buttons are hidden whatever is assigned.
            this.DriverDocuments.Visible = false;
            this.VehicleDocuments.Visible = false;
            this.TrailerDocuments.Visible = false;
            this.OfflineDocuments.Visible = true;
        }
    }
}
