/*
 * Extends GetFileModel's ID with a posting country and a Generate flag.
 */
using System;
namespace MobileApi.WS.Models.FileDownlod {
    public class GenerateFileModel_New : GetFileModel {

        public PostingDocumentCountry Country { get; set; }
        public Boolean Generate { get; set; }
        public GenerateFileModel_New() {
        }

    }

}
