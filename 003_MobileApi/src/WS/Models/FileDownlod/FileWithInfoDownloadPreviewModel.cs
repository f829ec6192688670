/*
 * Download preview extended with a list of text, subheader and value items.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models.FileDownlod
{
    public class FileWithInfoDownloadPreviewModel : FileToDownloadPreviewModel
    {
        public List<BaseListItem> Values { get; set; }
    }
}
