/*
 * Identifies a file by its long ID; GenerateFileModel_New extends it.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class GetFileModel
    {
        public long ID { get; set; }
        public GetFileModel()
        {
        }
    }
}
