namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class TachoDownloadRangePageBinding : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding DownloadCard { get; set; }
        public CustomButtonWithPictureBinding LastXDays { get; set; }
        public CustomButtonWithPictureBinding LastDownload { get; set; }
        public CustomButtonWithPictureBinding CompleteDownload { get; set; }

        public TachoDownloadRangePageBinding()
        {
            this.DownloadCard = new CustomButtonWithPictureBinding(Translations.download_card_via_tacho, LocalResources.card);
            this.LastXDays = new CustomButtonWithPictureBinding(Translations.select_days_amount, LocalResources.calendar);
            this.LastDownload = new CustomButtonWithPictureBinding(Translations.download_since_last_download, LocalResources.down);
            this.CompleteDownload = new CustomButtonWithPictureBinding(Translations.full_download, LocalResources.tacho);
        }
    }
}
