/*
 * Names a report by its long ReportId.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class S3RequestModel : BaseRequestModel
    {
        public long ReportId { get; set; }
        public S3RequestModel()
        {
        }
    }

}
