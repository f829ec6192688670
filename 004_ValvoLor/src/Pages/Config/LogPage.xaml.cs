/*
 * Shows the stored log entries in a list and lets the user clear them. Each time the page appears,
 * it checks the token, then reads every entry from the database at the path resolved in the
 * constructor and binds the entries to the list view as view models. The clear button deletes the
 * log and reloads the list only when the clear reports success. Errors from loading or clearing
 * are saved to this same log rather than shown.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using System;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Config
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogPage : NorleliaView
    {
        private static LogContext _context = LogContext.LogPage;
        private string DbPath;
        public LogPage()
        {
            // Resolved once, before any repository is created, so every repository this page
            // creates uses the same database file.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            BindingContext = new LogPageBinding();
        }

        public override void OnAppearing()
        {    
            AppHelper.ValidateTokken(_context);
            LoadListView();
            base.OnAppearing();
        }

        public void LoadListView()
        {
            try
            {
                // ToList runs the query here, inside the try, so the list view gets a finished
                // list.
                var model = new LogRepository(DbPath).GetLogList().Select(x => new LogListViewModel(x)).ToList();
                LogListView.ItemsSource = model;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadListView", ex);
            }
        }

        private void btnClear_Tapped(object sender, EventArgs e)
        {
            try
            {
                bool success = new LogRepository(DbPath).ClearLog();
                if (success)
                    LoadListView();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnClear_Tapped", ex);
            }
        }
    }
}
