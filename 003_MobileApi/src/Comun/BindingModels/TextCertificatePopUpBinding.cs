using MobileApi.Traducciones;
using MobileApi.WS.Models.FileDownlod;

namespace MobileApi.Comun.BindingModels
{
    public class TextCertificatePopUpBinding
    {
        public string Header { get; set; }
        public bool IsHeaderVisible => !string.IsNullOrEmpty(Header);
        public string DateHeader { get; set; }
        public CustomCopiableLabelBinding CopiableLabel { get; set; }
        public string Description { get; set; }
        public bool IsDescriptionVisible => !string.IsNullOrEmpty(Description);
        public CustomButtonBinding OkButton { get; set; }

        public TextCertificatePopUpBinding(PostingCovidResponseDataModel covidCert)
        {
            Header = covidCert.Title;
            DateHeader = covidCert.CertificateDate.ToString("dd/MM/yyyy");
            CopiableLabel = new CustomCopiableLabelBinding(covidCert.Result);
            Description = covidCert.Description;
            OkButton = new CustomButtonBinding(Translations.OK);
        }
    }
}
