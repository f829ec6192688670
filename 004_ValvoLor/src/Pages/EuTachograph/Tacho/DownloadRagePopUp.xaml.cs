/*
 * Popup that takes a value from its picker and, when OK is tapped, closes itself, drops two pages
 * from the navigation stack and opens the tachograph download page for that range.
 */
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using Rg.Plugins.Popup.Pages;
using System;
using ValvoLor.Helpers;
using ValvoLor.Readers.Tacho;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph.Tacho
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadRagePopUp : PopupPage
    {
        /// <summary>
        /// Stored from the constructor only to be passed on to the download range when OK is
        /// tapped.
        /// </summary>
        private TachoType _IsG2;

        public DownloadRagePopUp(TachoType isG2)
        {
            _IsG2 = isG2;
            InitializeComponent();
            this.frmColor.Background = ColorUtils.EnabledBackground();
            this.BindingContext = new DownloadRagePopUpBinding();
        }

        private void btnOk_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PopPopUp();
            CustomNavigation.DeletePagesFromStack(2);
            // Sends the picker's current value with SelectedDates mode and the stored tacho type.
            CustomNavigation.PushPage(new TachoDownloadingPage(new DownloadRange(ActivitiesDownloadRangeEnum.SelectedDates, npDaysPicker.ActualValue, _IsG2)));
        }
    }
}
