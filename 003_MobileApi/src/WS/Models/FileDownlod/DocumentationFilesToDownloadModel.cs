/*
 * List wrapper for documentation files offered for download; each entry adds a driver file id,
 * type id, DocState, date and accepted flag, and inherits the ID -1 and Generate false defaults.
 */
using MobileApi.WS.Enums;
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FileDownlod
{
    public class DocumentationFilesToDownloadModel
    {
        public List<DocumentationFileToDownloadPreviewModel> Files { get; set; }
    }

    public class DocumentationFileToDownloadPreviewModel : FileToDownloadPreviewModel
    {
        public int DriverFileId { get; set; }
        public int TypeID { get; set; }
        public DocState DocumentState { get; set; }
        public DateTime FileDate { get; set; }
        public bool ReadedAndAccepted { get; set; }
    }
}
