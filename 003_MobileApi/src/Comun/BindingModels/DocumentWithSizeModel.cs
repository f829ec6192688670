/*
 * A driver, vehicle, trailer or clandestine document listed with its size. Read-and-accept only applies where
 * the documents can be read (canBeReaded: the driver's and the clandestine ones).
 */
using MobileApi.WS.Models.FileDownlod;

namespace MobileApi.Comun.BindingModels
{
    public class DocumentWithSizeModel : DocumentsListViewModel
    {
        public string PdfName { get; set; }

        public int DriverFileId { get; set; }

        public double Size { get; set; }

        public string SizeString => string.Format("{0} MB", Size.ToString("N3").Replace(".000", "").Replace(".", ","));

        public bool LeidoYAceptado { get; set; }

        public bool NotLeidoYAceptado { get; set; }

        public DocumentWithSizeModel(DocumentationFileToDownloadPreviewModel file, bool canBeReaded)
            : base(file.ID, file.TypeID, file.Generate, file.DisplayNameMain ?? file.FileName, file.DisplayNameExtra, null)
        {
            PdfName = file.FileName;
            DriverFileId = file.DriverFileId;
            Size = file.Size;
            LeidoYAceptado = canBeReaded && file.ReadedAndAccepted;
            NotLeidoYAceptado = canBeReaded && !file.ReadedAndAccepted;
        }
    }
}
