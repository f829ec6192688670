/*
 * Sets the FileReaded flag of one driver document, chosen by its id.
 */
namespace MobileApi.WS.Models.FileDownlod {
    public class SetDocummentReaddedModel : BaseRequestModel {

        public int DriverDocumentId { get; set; }
        public bool FileReaded { get; set; }
        public SetDocummentReaddedModel() {
        }

    }

}
