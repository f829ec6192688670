/*
 * Extends GetFileModel with a PostingDocumentCountry, a Generate flag and an IsNewVersion flag.
 */
using MobileApi.WS.Enums;

namespace MobileApi.WS.Models.FileDownlod
{
    public class GenerateFileModel : GetFileModel
    {
        public PostingDocumentCountry Country { get; set; }
        public bool Generate { get; set; }
        public bool IsNewVersion { get; set; }
    }
}
