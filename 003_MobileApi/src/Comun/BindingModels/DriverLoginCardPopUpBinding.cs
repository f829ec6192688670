using MobileApi.Traducciones;
using MobileApi.WS.Models.DeviceConfiguration;

namespace MobileApi.Comun.BindingModels
{
    public class DriverLoginCardPopUpBinding
    {
        public string Tittle { get; set; }
        public string Description { get; set; }
        public string LoadingMessage { get; set; }
        public CustomButtonBinding YesButton { get; set; }
        public CustomButtonBinding NoButton { get; set; }

        public DriverLoginCardPopUpBinding(DriverModel driver)
        {
            Tittle = driver.Name;
            Description = Translations.connect_card_to_reader;
            LoadingMessage = Translations.validating_card;
            YesButton = new CustomButtonBinding(Translations.continue_string);
            NoButton = new CustomButtonBinding(Translations.cancel);
        }
    }
}
