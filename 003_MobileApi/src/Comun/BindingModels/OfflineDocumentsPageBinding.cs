namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class OfflineDocumentsPageBinding
    {
        public CustomHeaderBinding Header { get; set; }
        public string NoDocuments { get; set; }

        public OfflineDocumentsPageBinding()
        {
            Header = new CustomHeaderBinding(Translations.btn_documentation, LocalResources.file_icon);
            NoDocuments = Translations.no_files;
        }
    }
}
