/*
 * Shows a PDF in a popup by passing the document's name, per-page byte arrays, full file bytes,
 * type, id, read status and clandestine flag to a PdfEmbedViewBinding on the embedded reader.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using ValvoLor.Services;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfViewerPage : PopupPage
    {
        string DbPath;
       private const LogContext _context = LogContext.Page_Common;

        public PdfViewerPage(string pdfName, List<byte[]> pdfPages, byte[] pdfFile, OfflineDocumentsType pdfType, int driverDocumntId, FileReadedStatus isReaded, bool isClandestine)
        {
            DbPath = new DBPathService().GetDBPath();

            InitializeComponent();
            // Must follow InitializeComponent, which creates the pdfReader element from the XAML;
            // before that call the field is still null.
            pdfReader.BindingContext = new PdfEmbedViewBinding(pdfName, pdfPages, pdfFile, pdfType, driverDocumntId, isReaded, isClandestine);
        }
    }
}
