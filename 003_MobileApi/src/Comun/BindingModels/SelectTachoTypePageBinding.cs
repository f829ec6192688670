namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class SelectTachoTypePageBinding : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding G1 { get; set; }
        public CustomButtonWithPictureBinding G2 { get; set; }
        public CustomButtonWithPictureBinding G2V2 { get; set; }

        public SelectTachoTypePageBinding()
        {
            this.G1 = new CustomButtonWithPictureBinding(Translations.tacografo_g1, LocalResources.tacho);
            this.G2 = new CustomButtonWithPictureBinding(Translations.tacografo_g2, LocalResources.tacho);
            this.G2V2 = new CustomButtonWithPictureBinding(Translations.tacografo_g2 + " V2", LocalResources.tacho);
        }
    }
}
