/*
 * Carries two day counts, one for graphics and one for reports.
 */
namespace MobileApi.WS.Models.FileDownlod {
    public class RequestNewS3Model : BaseRequestModel {

        public int GraphicsDays { get; set; }
        public int ReportDays { get; set; }

        public RequestNewS3Model() {
        }

    }

}
