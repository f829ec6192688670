/*
 * One IMI certificate of the list: the country's flag, the name and the period, and the file to open. A
 * certificate whose file is not there yet has FileID -1.
 */
using MobileApi.Comun.Enums;
using MobileApi.WS.Models.FileDownlod;
using System;

namespace MobileApi.Comun.BindingModels
{
    public class ImiManualFormitems
    {
        public long FileID { get; set; }
        public string FileName { get; set; }
        public string FileDescription { get; set; }
        public DateTime FileDate { get; set; }
        public int CertificateId { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string StartDateString => StartDate.ToString("dd/MM/yyyy");
        public string EndDateString => EndDate.ToString("dd/MM/yyyy");
        public LocalResources FlagSource { get; set; }
        public bool CeritificateIsUpdate { get; set; }
        public string BackgroundColor => FileID != -1 ? "#FFFFFF" : "#BDC3C6";
        public int FontSize => CommonRepository.IsTablet() ? 14 : 11;

        public ImiManualFormitems(ImiCertificatePreviewViewModel certificate)
        {
            FileID = certificate.FileID;
            FileName = certificate.FileName;
            FileDescription = certificate.FileDescription;
            FileDate = certificate.FileDate;
            CertificateId = certificate.CertificateId;
            Name = certificate.CountryName;
            StartDate = certificate.StartDate;
            EndDate = certificate.EndDate;
            FlagSource = GetFlag((NationNameNumeric)certificate.CountryNation);
            CeritificateIsUpdate = certificate.IsUpdatedCertificate;
        }

        static LocalResources GetFlag(NationNameNumeric nation)
        {
            switch (nation)
            {
                case NationNameNumeric.Austria: return LocalResources.flag_at;
                case NationNameNumeric.Belgium: return LocalResources.flag_be;
                case NationNameNumeric.Bulgaria: return LocalResources.flag_bgr;
                case NationNameNumeric.Cyprus: return LocalResources.flag_cyp;
                case NationNameNumeric.Czech_Republic: return LocalResources.flag_cz;
                case NationNameNumeric.Germany: return LocalResources.flag_de;
                case NationNameNumeric.Denmark: return LocalResources.flag_dk;
                case NationNameNumeric.Spain: return LocalResources.flag_esp;
                case NationNameNumeric.Estonia: return LocalResources.flag_est;
                case NationNameNumeric.France: return LocalResources.flag_fr;
                case NationNameNumeric.Finland: return LocalResources.flag_fi;
                case NationNameNumeric.United_Kingdom: return LocalResources.flag_uk;
                case NationNameNumeric.Greece: return LocalResources.flag_grc;
                case NationNameNumeric.Hungary: return LocalResources.flag_hun;
                case NationNameNumeric.Croatia: return LocalResources.flag_hrv;
                case NationNameNumeric.Italy: return LocalResources.flag_it;
                case NationNameNumeric.Ireland: return LocalResources.flag_irl;
                case NationNameNumeric.Luxembourg: return LocalResources.flag_lx;
                case NationNameNumeric.Lithuania: return LocalResources.flag_ltu;
                case NationNameNumeric.Latvia: return LocalResources.flag_lva;
                case NationNameNumeric.Malta: return LocalResources.flag_mlt;
                case NationNameNumeric.Norway: return LocalResources.flag_no;
                case NationNameNumeric.The_Netherlands: return LocalResources.flag_nl;
                case NationNameNumeric.Portugal: return LocalResources.flag_prt;
                case NationNameNumeric.Poland: return LocalResources.flag_pl;
                case NationNameNumeric.Romania: return LocalResources.flag_rou;
                case NationNameNumeric.Sweden: return LocalResources.flag_swe;
                case NationNameNumeric.Slovakia: return LocalResources.flag_svk;
                case NationNameNumeric.Slovenia: return LocalResources.flag_svn;
                default: return LocalResources.flag_eu;
            }
        }
    }
}
