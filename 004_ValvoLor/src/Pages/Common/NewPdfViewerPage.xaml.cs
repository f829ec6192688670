/*
 * Popup page that keeps the PDF bytes it receives and resolves the database path used for error
 * logging. Its XAML shows only a single button.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.IO;
using Xamarin.Forms.Xaml;

using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;

namespace ValvoLor.Pages.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewPdfViewerPage : PopupPage
    {
        string DbPath;
        byte[] PdfContent;
        const LogContext _context = LogContext.pdfViewer;
        
        public NewPdfViewerPage(byte[] pdfContent, string fileName)
        {
            DbPath = new Services.DBPathService().GetDBPath();

            PdfContent = pdfContent;
            InitializeComponent ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Returns the same empty HTML document in every case. If PdfContent is null, copying it
        /// into the stream throws, and the exception is saved through LogRepository instead of
        /// propagating.
        /// </summary>
        string GetHtmlWithPdfEmbed()
        {
            var html = "<html><body></body></html>";
            try
            {
                var streaming = new MemoryStream();
                streaming.Write(PdfContent, 0, PdfContent.Length);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetHtmlWithPdfEmbed", ex);
            }
            return html;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }
    }
}
