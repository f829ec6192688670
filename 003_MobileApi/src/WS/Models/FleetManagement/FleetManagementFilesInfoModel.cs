/*
 * Upload request naming the owning entity id, a comment and the upload source.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public class FleetManagementFilesInfoModel: BaseRequestModel
    {
        public int OwnerEntityID { get; set; }
        public string Comment { get; set; }
        public FleetFilesUploadSource Source { get; set; }
    }
}
