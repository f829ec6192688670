using MobileApi.Comun.Enums;
using MobileApi.WS.Models.FileDownlod;
using System.Collections.Generic;

namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// What the send-by-mail popup sends: one document (id, posting type, generated or not, country) or a list of
    /// clandestine checks (their ids and the range of dates they cover).
    /// </summary>
    public class DocumentToSendByMail
    {
        public SendDocumentType DocumentType { get; set; }

        public long DocumentId { get; set; }

        public int TypeID { get; set; }

        public bool Generate { get; set; }

        public PostingDocumentCountry? Country { get; set; }

        public List<long> DocumentIds { get; set; }

        public string DatesRanges { get; set; }

        public DocumentToSendByMail(List<long> documentIds, string datesRanges)
        {
            DocumentType = SendDocumentType.Clandestines;
            DocumentIds = documentIds;
            DatesRanges = datesRanges;
        }

        public DocumentToSendByMail(long documentId, int typeId, bool generate, PostingDocumentCountry? country)
        {
            DocumentType = SendDocumentType.NormalDocument;
            DocumentId = documentId;
            TypeID = typeId;
            Generate = generate;
            Country = country;
        }
    }
}
