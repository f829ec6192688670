using System.Collections.Generic;

namespace MobileApi.WS.Models.FileDownlod
{
    public class ImiCertificatesFilesToDownloadModel : BaseResultModel
    {
        public List<ImiCertificatePreviewViewModel> Files { get; set; }
    }
}
