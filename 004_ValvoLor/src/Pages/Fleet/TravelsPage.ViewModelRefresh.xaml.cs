/*
 * Code-behind for a Xamarin.Forms page whose base view receives a new TravelsPageViewModel. A
 * pull-to-refresh on the loaded layout swaps it for a loading layout and then asks the bound view
 * model to reload its data.
 */
using System;
using ValvoLor.CIRelS324;
using ValvoLor.CIRelS324.Models;
using ValvoLor.Helpers;
using ValvoLor.Interfaces;
using ValvoLor.ViewModels.Fleet;
using ValvoLor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelsPage : NorleliaView
    {

        #region Controls

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TravelsPage() : base(pageViewModel : new TravelsPageViewModel())
        {
            // Builds the XAML-declared controls, such as loadingLayout, which the refresh handler
            // later toggles.
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes data in page.
        /// </summary>
        private void RefreshPage()
        {
            // Showing the loading layout and hiding the loaded one gives feedback while data
            // reloads.
            loadingLayout.IsVisible = true;
            loadedRefreshLayout.IsVisible = false;
        }

        #endregion

        #region Events

        private void loadedRefreshLayout_Refreshing(object sender, EventArgs e)
        {
            // Updates the layouts first, then triggers the data reload.
            RefreshPage();
            (BindingContext as TravelsPageViewModel).RefreshData();
        }

        #endregion


    }
}
