/*
 * Wrapper for a list of download previews, null until assigned.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models.FileDownlod
{
    public class FilesToDownloadModel
    {
        public List<FileToDownloadPreviewModel> Files { get; set; }        
    }
}
