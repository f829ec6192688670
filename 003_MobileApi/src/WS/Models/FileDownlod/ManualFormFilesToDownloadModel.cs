using System.Collections.Generic;

namespace MobileApi.WS.Models.FileDownlod
{
    public class ManualFormFilesToDownloadModel : BaseResultModel
    {
        public List<FilePreviewViewModel> Files { get; set; }
    }
}
