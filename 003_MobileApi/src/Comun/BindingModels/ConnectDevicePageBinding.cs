namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class ConnectDevicePageBinding : MenuBaseBinding
    {
        public string ConectReader { get; set; }
        public string ConectReaderSub { get; set; }
        public LocalResources Image { get; set; }
        public CustomButtonBinding Button { get; set; }

        public ConnectDevicePageBinding(DeviceType deviceType)
        {
            this.ConectReaderSub = Translations.card_reader;
            this.ConectReader = Translations.connect_card_reader;
            this.Image = deviceType == DeviceType.Ios ? LocalResources.connect_ios_reader : LocalResources.connect_device;
            this.Button = new CustomButtonBinding(Translations.continue_string);
        }
    }
}
