/*
 * Pairs a documentation type id with a date for an existing file.
 */
using System;

namespace MobileApi.WS.Models.FileDownlod
{
    public class ExistingDocumentationFileModel
    {
        public int DocTypeID { get; set; }
        public DateTime Date { get; set; }
    }
}
