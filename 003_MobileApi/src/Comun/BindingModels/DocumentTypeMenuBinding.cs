/*
 * Decides which of four document-type buttons a posting country's menu shows, and builds the
 * country header above them. The constructor starts with every button enabled, then clears flags
 * in two separate checks. It then creates each button with its flag and a fixed numeric prefix.
 * FileDescription is left unset here, and subclasses fill it in.
 */
namespace MobileApi.Comun.BindingModels
{
    using System.Linq;
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;
    using MobileApi.WS.Models.FileDownlod;
    using Xamarin.Forms;

    public class DocumentTypeMenuBinding
    {
        public PostingDocumentCountry Country { get; set; }

        public CustomButtonWithPictureBinding Contracts { get; set; }

        public CustomButtonWithPictureBinding Payslip { get; set; }

        public CustomButtonWithPictureBinding Form { get; set; }

        public CustomButtonWithPictureBinding A1 { get; set; }

        public FileDescriptionBinding FileDescription { get; set; }

        public CustomPostedDriverHeaderBinding PostedDriverHeader { get; set; }

        public DocumentTypeMenuBinding(PostingDocumentCountry country)
        {
            this.Country = country;

            // Every flag starts true, so any country not named below gets all four buttons.
            var showA1 = true;
            var showContracts = true;
            var showForm = true;
            var showPayslip = true;

            // Czech_republic matches neither branch of the next check, so it keeps only Contracts.
            if (country == PostingDocumentCountry.Czech_republic)
            {
                showA1 = false;
                showForm = false;
                showPayslip = false;
            }

            // IMI loses only Payslip. The listed countries, from Luxemburg to London_DVS, lose A1,
            // Contracts and Payslip, which leaves only Form.
            if (country == PostingDocumentCountry.IMI)
            {
                showPayslip = false;
            }
            else if (country == PostingDocumentCountry.Luxemburg || country == PostingDocumentCountry.Finland || country == PostingDocumentCountry.KAP_UK
                || country == PostingDocumentCountry.Poland || country == PostingDocumentCountry.Norway || country == PostingDocumentCountry.UK_Covid
                || country == PostingDocumentCountry.London_LEZ || country == PostingDocumentCountry.London_DVS)
            {
                showA1 = false;
                showContracts = false;
                showPayslip = false;
            }

            // The prefixes 1- to 4- are fixed text and are not renumbered when a button is hidden,
            // so Czech_republic shows only "1- …".
            this.Contracts = new CustomButtonWithPictureBinding($"1- {Translations.btn_contract}", LocalResources.file_icon, showContracts, TextAlignment.Start);
            this.Payslip = new CustomButtonWithPictureBinding($"2- {Translations.btn_salary}", LocalResources.file_icon, showPayslip, TextAlignment.Start);
            this.Form = new CustomButtonWithPictureBinding($"3- {Translations.btn_manual_form}", LocalResources.file_icon, showForm, TextAlignment.Start);
            this.A1 = new CustomButtonWithPictureBinding($"4- {Translations.btn_A1}", LocalResources.file_icon, showA1, TextAlignment.Start);
            var countrysWithoutFlags = new[] { PostingDocumentCountry.Norway, PostingDocumentCountry.UK_Covid };
            // The header's flag is true only for Norway and UK_Covid.
            this.PostedDriverHeader = new CustomPostedDriverHeaderBinding(country, Translations.country, countrysWithoutFlags.Contains(this.Country));
        }
    }
}
