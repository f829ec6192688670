namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class FleetMenuPageBinding : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding DeclareCargoLoad { get; set; }
        public CustomButtonWithPictureBinding DeclareCargoUnload { get; set; }
        public CustomButtonWithPictureBinding SignedTransportDocs { get; set; }
        public CustomButtonWithPictureBinding IncidenceToLoad { get; set; }
        public CustomButtonWithPictureBinding IncidenceToTrips { get; set; }

        public FleetMenuPageBinding()
        {
            this.DeclareCargoLoad = new CustomButtonWithPictureBinding(Translations.btn_declare_load_collected, LocalResources.load);
            this.DeclareCargoUnload = new CustomButtonWithPictureBinding(Translations.btn_declate_load_delivery, LocalResources.unload);
            this.SignedTransportDocs = new CustomButtonWithPictureBinding(Translations.btn_load_transport_documents, LocalResources.add_doc);
            this.IncidenceToLoad = new CustomButtonWithPictureBinding(Translations.nueva_incidencia_carga, LocalResources.add_incidence);
            this.IncidenceToTrips = new CustomButtonWithPictureBinding(Translations.nueva_incidencia_viaje, LocalResources.add_incidence);
        }
    }
}
