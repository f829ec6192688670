/*
 * Shows a popup whose bindings come from a PostingCovidResponseDataModel wrapped in
 * TextCertificatePopUpBinding; closing it pops the popup through CustomNavigation, and any error
 * there is saved to the log repository at the database path resolved in the constructor.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using MobileApi.Comun;
using MobileApi.WS.Models.FileDownlod;
using Rg.Plugins.Popup.Pages;
using ValvoLor.Services;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Comun.BindingModels;

namespace ValvoLor.Pages.PostedDriver
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextCertificatePopUp : PopupPage
    {
        string DbPath;
        const LogContext _context = LogContext.TextCertificatePopUp;
        TextCertificatePopUpBinding _binding;

        public TextCertificatePopUp(PostingCovidResponseDataModel covidCert)
        {
            // Resolved once here so the close handler's error logging can reuse it.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            // Must follow InitializeComponent, which creates frmColor from the XAML.
            frmColor.Background = ColorUtils.EnabledBackground();
            _binding = new TextCertificatePopUpBinding(covidCert);
            BindingContext = _binding;
        }

        private void btnClose_Tapped(object sender, EventArgs e)
        {
            // Errors from popping are caught and logged instead of leaving the event handler.
            try
            {
                CustomNavigation.PopPopUp();
            }
            catch (Exception e2) { new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnClose_Tapped", e2); }
        }
    }
}
