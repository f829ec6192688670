/*
 * Holds the texts and header shown on the Austrian manual form screen for one posting country,
 * with a font size chosen by device type.
 */
namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;
    using MobileApi.WS.Models.FileDownlod;

    public class AustrianManualFormBinding
    {
        public PostingDocumentCountry Country { get; set; }

        public CustomPostedDriverHeaderBinding PostedDriverHeader { get; set; }

        /// <summary>
        /// Evaluated on every read rather than stored: 10 when CommonRepository reports a tablet,
        /// otherwise 8.
        /// </summary>
        public int FontSize => CommonRepository.IsTablet() ? 10 : 8;

        public string HeaderText { get; set; }

        public string NoDocuments { get; set; }

        public AustrianManualFormBinding(PostingDocumentCountry country)
        {
            this.Country = country;
            this.NoDocuments = Translations.no_files;
            // The header gets the manual-form caption and false as its flag.
            this.PostedDriverHeader = new CustomPostedDriverHeaderBinding(country, Translations.btn_manual_form, false);
        }
    }
}
