/*
 * Preview row for a file: long id, name, description and date, with no defaults set.
 */
using System;

namespace MobileApi.WS.Models.FileDownlod
{
    public class FilePreviewViewModel
    {
        public long     FileID          { get; set; }
        public string   FileName        { get; set; }
        public string   FileDescription { get; set; }
        public DateTime FileDate        { get; set; }
    }
}
