using MobileApi.Traducciones;
using MobileApi.WS.Models.DeviceConfiguration;

namespace MobileApi.Comun.BindingModels
{
    public class DriverPassPopUpBinding
    {
        public string Tittle { get; set; }
        public string Description { get; set; }
        public string Placeholder { get; set; }
        public CustomButtonBinding YesButton { get; set; }
        public CustomButtonBinding NoButton { get; set; }

        public DriverPassPopUpBinding(DriverModel driver)
        {
            Tittle = driver.Name;
            Description = Translations.password;
            Placeholder = Translations.password;
            YesButton = new CustomButtonBinding(Translations.continue_string);
            NoButton = new CustomButtonBinding(Translations.cancel);
        }
    }
}
