/*
 * Holds the header, description placeholder and save button for the screen that adds a POI, plus
 * an odometer placeholder.
 */
namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class SendPoiBinding
    {
        public CustomHeaderBinding Header { get; set; }
        public string PlaceHolder { get; set; }
        public CustomButtonWithPictureBinding Button { get; set; }
        public string PlaceHolderOdometer { get; set; }

        public SendPoiBinding()
        {
            this.Header = new CustomHeaderBinding(Translations.add_POI_header, LocalResources.poi_black);
            this.PlaceHolder = Translations.description;
            this.Button = new CustomButtonWithPictureBinding(Translations.save_poi, LocalResources.poi_black);
            // Unlike the other texts, this placeholder is a literal and is not translated.
            this.PlaceHolderOdometer = "Odometer";
        }
    }
}
