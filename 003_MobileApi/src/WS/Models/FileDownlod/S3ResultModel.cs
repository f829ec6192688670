/*
 * Adds only a report id to the base result.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class S3ResultModel : BaseResultModel
    {
        public long ReportId { get; set; }
        public S3ResultModel()
        {
        }
    }

}
