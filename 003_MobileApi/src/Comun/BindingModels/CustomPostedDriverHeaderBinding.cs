using MobileApi.Comun.Enums;
using MobileApi.WS.Models.FileDownlod;

namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// Posted-driver page header (CustomPostedDriverHeader): the title and the country's flag; the countries shown
    /// without flag (the COVID documents) show the COVID notice instead.
    /// </summary>
    public class CustomPostedDriverHeaderBinding
    {
        public string Header { get; set; }

        public LocalResources HeaderSource { get; set; }

        public bool CovidVisible { get; set; }

        public string CovidMessage => "COVID";

        public CustomPostedDriverHeaderBinding(PostingDocumentCountry country, string header, bool withoutFlag)
        {
            Header = header;
            HeaderSource = withoutFlag ? LocalResources.nothing : GetFlag(country);
            CovidVisible = withoutFlag;
        }

        public static LocalResources GetFlag(PostingDocumentCountry country)
        {
            switch (country)
            {
                case PostingDocumentCountry.Germany:
                    return LocalResources.flag_de;
                case PostingDocumentCountry.France:
                    return LocalResources.flag_fr;
                case PostingDocumentCountry.Italy:
                    return LocalResources.flag_it;
                case PostingDocumentCountry.Austria:
                    return LocalResources.flag_at;
                case PostingDocumentCountry.Czech_republic:
                    return LocalResources.flag_cz;
                case PostingDocumentCountry.Luxemburg:
                    return LocalResources.flag_lx;
                case PostingDocumentCountry.Belgium:
                    return LocalResources.flag_be;
                case PostingDocumentCountry.Finland:
                    return LocalResources.flag_fi;
                case PostingDocumentCountry.Netherland:
                    return LocalResources.flag_nl;
                case PostingDocumentCountry.Denmark:
                    return LocalResources.flag_dk;
                case PostingDocumentCountry.Norway:
                    return LocalResources.flag_no;
                case PostingDocumentCountry.Poland:
                    return LocalResources.flag_pl;
                case PostingDocumentCountry.KAP_UK:
                case PostingDocumentCountry.UK_Covid:
                case PostingDocumentCountry.London_LEZ:
                case PostingDocumentCountry.London_DVS:
                    return LocalResources.flag_uk;
                default:
                    return LocalResources.flag_eu;
            }
        }
    }
}
