/*
 * Copies this control's bound text to the clipboard when its copy button is tapped, then shows a
 * short toast naming the copied text. Any exception raised while handling the tap is written to
 * the local SQLite error log, whose path is resolved in the constructor.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using System;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCopiableLabel : Grid
    {
        private string DbPath;
        public CustomCopiableLabel()
        {
            // The path is resolved once, before the XAML loads, and is only used when a tap
            // handler failure is logged.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
        }

        const LogContext _context = LogContext.CustomCopiableLabel;

        private void btnCopy_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A null BindingContext casts to null and is skipped, while a context of any other
                // type throws here and ends up in the error log.
                var _binding = (CustomCopiableLabelBinding)BindingContext;
                if (_binding != null )
                {
                    Clipboard.SetTextAsync(_binding.Text);

                    string message = string.Format("{0} copied to Clipboard", _binding.Text);
                    new NotificationService().ShowToast(message, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                var Repo = new LogRepository(DbPath);
                Repo.SaveLog(_context, LogType.Error, "Error in btnCopy_Tapped", ex);
            }
        }
    }
}
