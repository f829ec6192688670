/*
 * Returns a report id with an integer response value.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class S3ResponseModel : BaseResultModel
    {
        public long ReportId { get; set; }
        public int Response { get; set; }
        public S3ResponseModel()
        {
        }

    }
}
