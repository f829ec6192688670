namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class ConnectCardPageBinding : MenuBaseBinding
    {
        public string ConectCard { get; set; }
        public LocalResources Image { get; set; }
        public CustomButtonBinding Button { get; set; }

        public ConnectCardPageBinding(DeviceType deviceType)
        {
            this.ConectCard = Translations.connect_card_to_reader;
            this.Image = deviceType == DeviceType.Ios ? LocalResources.connect_card_to_ios_reader : LocalResources.connect_card_to_reader;
            this.Button = new CustomButtonBinding(Translations.continue_string);
        }
    }
}
