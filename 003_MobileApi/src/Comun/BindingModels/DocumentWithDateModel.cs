using MobileApi.WS.Models.FileDownlod;

namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// A document listed with its date as description when it has no description of its own.
    /// </summary>
    public class DocumentWithDateModel : DocumentsListViewModel
    {
        public DocumentWithDateModel(FilePreviewViewModel file, int typeId, PostingDocumentCountry country)
            : base(file.FileID, typeId, false, file.FileName, string.IsNullOrEmpty(file.FileDescription) ? file.FileDate.ToString("dd/MM/yyyy") : file.FileDescription, country)
        {
        }
    }
}
