/*
 * Builds the POI send menu on the shared menu base. It has two picture buttons, one to add a POI
 * for the current position and one to send a document.
 */
namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class SendPoiMenuBinding : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding Position { get; set; }
        public CustomButtonWithPictureBinding Documents { get; set; }

        public SendPoiMenuBinding()
        {
            this.Position = new CustomButtonWithPictureBinding(Translations.add_POI, LocalResources.poi_black);
            this.Documents = new CustomButtonWithPictureBinding(Translations.send_document, LocalResources.camera_multisize);
        }
    }
}
