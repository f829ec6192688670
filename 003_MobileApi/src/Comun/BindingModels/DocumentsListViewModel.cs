using MobileApi.WS.Models.FileDownlod;

namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// A document of a list: its name and description, and what is needed to open or mail it.
    /// </summary>
    public class DocumentsListViewModel : DocumentToSendByMail
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public DocumentsListViewModel(long documentId, int typeId, bool generate, string name, string description, PostingDocumentCountry? country)
            : base(documentId, typeId, generate, country)
        {
            Name = name;
            Description = description;
        }
    }
}
