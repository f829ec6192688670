/*
 * Extends the country document menu with open and send buttons and a two-part file description.
 * Each constructor fills FileDescription from a different file model. OpenOrSendWithDetailsBinding
 * adds a list of detail rows on top of that.
 */
namespace MobileApi.Comun.BindingModels
{
    using System.Collections.Generic;
    using System.Linq;
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;
    using MobileApi.WS.Models.FileDownlod;

    public class OpenOrSendMenuPageBinding : DocumentTypeMenuBinding
    {
        /// <summary>
        /// These three expression-bodied properties return a new button instance on every read.
        /// </summary>
        public CustomButtonWithPictureBinding SendButton => new CustomButtonWithPictureBinding(Translations.btn_send_via_email, LocalResources.mail);

        public CustomButtonWithPictureBinding SendButton2 => new CustomButtonWithPictureBinding(Translations.btn_send_via_email, LocalResources.mail);

        public CustomButtonWithPictureBinding DownloadButton => new CustomButtonWithPictureBinding(Translations.btn_open_file, LocalResources.file_icon);

        public OpenOrSendMenuPageBinding(PostingDocumentCountry country, FileToDownloadPreviewModel file)
            : base(country)
        {
            // A non-empty DisplayNameExtra wins. Otherwise the size is shown, for example 1.5
            // gives "1.500" under a "." decimal culture, then "1,500 MB", and 2 gives "2.000",
            // then "2 MB".
            var date = file.DisplayNameExtra ?? string.Empty;
            var size = $"{file.Size.ToString("N3").Replace(".000", "").Replace(".", ",")} MB";
            var dateOrSize = date != string.Empty ? date : size;

            this.FileDescription = new FileDescriptionBinding(file.FileName, dateOrSize);
        }

        /// <summary>
        /// Always uses the IMI country. A non-empty FileDescription wins, otherwise the date is
        /// shown as dd/MM/yyyy.
        /// </summary>
        public OpenOrSendMenuPageBinding(ImiManualFormitems file)
            : base(PostingDocumentCountry.IMI)
        {
            var date = file.FileDescription ?? string.Empty;
            var size = file.FileDate.ToString("dd/MM/yyyy");
            var dateOrSize = date != string.Empty ? date : size;

            this.FileDescription = new FileDescriptionBinding(file.FileName, dateOrSize);
        }

        public OpenOrSendMenuPageBinding(PostingDocumentCountry country, DocumentsListViewModel file)
            : base(country)
        {
            // A null Description becomes an empty second line.
            this.FileDescription = new FileDescriptionBinding(file.Name, file.Description ?? string.Empty);
        }
    }

    public class OpenOrSendWithDetailsBinding : OpenOrSendMenuPageBinding
    {
        public List<PostedDriverDetailsItemRepeater> Details { get; set; }

        public OpenOrSendWithDetailsBinding(PostingDocumentCountry country, List<BaseListItem> Values, FileToDownloadPreviewModel file)
            : base(country, file)
        {
            // Wraps each item in order. An empty Values list gives an empty Details list.
            this.Details = Values.Select(x =>
            {
                return new PostedDriverDetailsItemRepeater(x);
            }).ToList();
        }

        public OpenOrSendWithDetailsBinding(PostingDocumentCountry country, List<BaseListItem> Values, DocumentsListViewModel file)
            : base(country, file)
        {
            this.Details = Values.Select(x =>
            {
                return new PostedDriverDetailsItemRepeater(x);
            }).ToList();
        }
    }
}
