namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class ClandestinosMenuPageBinding : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding Documents { get; set; }
        public CustomButtonWithPictureBinding CheckList { get; set; }
        public CustomButtonWithPictureBinding CreateCheck { get; set; }

        public ClandestinosMenuPageBinding()
        {
            this.Documents = new CustomButtonWithPictureBinding(Translations.documentos_clandestinos, LocalResources.documents);
            this.CheckList = new CustomButtonWithPictureBinding(Translations.Checklist_header, LocalResources.clandestinos);
            this.CreateCheck = new CustomButtonWithPictureBinding(Translations.enviar_verificacion, LocalResources.add_doc);
        }
    }
}
