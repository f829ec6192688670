/*
 * Preview entry for a downloadable file with a double Size; the constructor sets ID to -1 and
 * Generate to false before any assignment.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class FileToDownloadPreviewModel
    {
        public long ID { get; set; }
        public string FileName { get; set; }
        public string DisplayNameMain { get; set; }
        public string DisplayNameExtra { get; set; }
        public double Size { get; set; }
        public bool Generate { get; set; }

        public FileToDownloadPreviewModel()
        {
            ID           = -1;
            Generate     = false;
        }
    }
}
