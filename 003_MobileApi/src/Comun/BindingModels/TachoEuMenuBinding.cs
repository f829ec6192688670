namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class TachoEuMenuBinding : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding ReadCard { get; set; }
        public CustomButtonWithPictureBinding ReadTacho { get; set; }
        public CustomButtonWithPictureBinding WeeklyRest { get; set; }
        public CustomButtonWithPictureBinding Scheduler { get; set; }

        public TachoEuMenuBinding(DeviceType deviceType)
        {
            this.ReadCard = new CustomButtonWithPictureBinding(Translations.read_card, LocalResources.card);
            // La descarga del tacógrafo por bluetooth solo está en Android.
            this.ReadTacho = new CustomButtonWithPictureBinding(Translations.download_tachograph, LocalResources.digiblu, deviceType == DeviceType.Android);
            this.WeeklyRest = new CustomButtonWithPictureBinding(Translations.btn_week_rest_analysis, LocalResources.weekly_rest);
            this.Scheduler = new CustomButtonWithPictureBinding(Translations.planificador, LocalResources.planificador_blanco);
        }
    }
}
