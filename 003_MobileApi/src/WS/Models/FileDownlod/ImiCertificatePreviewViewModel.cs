/*
 * Certificate preview built on the file preview fields, adding certificate id, country, validity
 * dates and state, plus an optional ImiCertificateNotAvailableModel block. IsUpdatedCertificate is
 * derived from UpdatedCertificateId rather than stored, so the two can never disagree.
 */
using MobileApi.WS.Enums;
using System;

namespace MobileApi.WS.Models.FileDownlod
{
    public class ImiCertificatePreviewViewModel : FilePreviewViewModel
    {
        public int CertificateId { get; set; }
        public int CountryNation { get; set; }
        public string CountryName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int CertificateState { get; set; }

        public ImiCertificateNotAvailableModel NotAvailableCertificatedata { get; set; }
        public int UpdatedCertificateId { get; set; }

        /// <summary>
        /// True only for a positive id: the unset default of 0 or any negative value gives false,
        /// while 12 gives true.
        /// </summary>
        public bool IsUpdatedCertificate
        {
            get { return UpdatedCertificateId > 0; }
        }
        
    }

    /// <summary>
    /// Pairs driver, company and request-date values with separate Title strings, plus a
    /// translation language, period, country and message texts; the constructor sets nothing, so
    /// every string starts null.
    /// </summary>
    public class ImiCertificateNotAvailableModel
	{
        public string TranslateLanguage { get; set; }
        public int DriverId { get; set; }
        public string DriverSurnameName { get; set; }
        public string DriverTitle { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTitle { get; set; } 
        public string CertificateIdTitle { get; set; } 
        public DateTime CertificateRequestDate { get; set; }
        public string CertificateRequestDateTitle { get; set; }
        public string PeriodTitle { get; set; } 
        public string CountryTitle { get; set; } 
        public string CountryNameTitle { get; set; }
        public string Message { get; set; }
    }
}
