/*
 * Keeps the three columns of a table aligned row by row, so that each row's cells all take the
 * height of the tallest cell in that row. When the binding context changes, every cell in the
 * third column gets a SizeChanged handler that re-aligns its own row, while ChangeSizeManually
 * re-aligns every row. ChangeRow first clears the row's requested heights, then measures the row
 * and applies the largest height. Both height updates are posted to the main thread. Errors are
 * written to a log database whose path is resolved in the constructor.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using System.Linq;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchedulerTable1 : Grid
    {
        /// <summary>
        /// Each log entry opens a new LogRepository on this path.
        /// </summary>
        private readonly string DbPath;
        private readonly LogContext _context = LogContext.Scheduler;
        public SchedulerTable1()
        {
            InitializeComponent();
            DbPath = new DBPathService().GetDBPath();
        }

        protected override void OnBindingContextChanged()
        {
            for (int x = 0; x < table1Column3.Children.Count; x++)
            {
                // Copies the loop index so each handler captures its own row, because the shared
                // loop variable would otherwise end at Count.
                var x1 = x;
                table1Column3.Children[x].SizeChanged += (sender, e) =>
                {
                    ChangeRow(x1);
                };

            }
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Cambia el tamaño de las columnas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeSizeManually(object sender, EventArgs e)
        {
            try
            {
                // Detaches itself while resizing, so the height changes it causes do not re-enter
                // this handler.
                SizeChanged -= ChangeSizeManually;
                for (int x = 0; x < table1Column3.Children.Count; x++)
                {
                    ChangeRow(x);
                }
                SizeChanged += ChangeSizeManually;

            }
            catch (Exception ex)
            {

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in ChangeSizeManually", ex);
            }
        }

        private void ChangeRow(int rowIndex)
        {
            try
            {
                // The row must exist in all three columns; otherwise a debug entry records the
                // cell counts.
                if (table1Column1.Children.Count > rowIndex && table1Column2.Children.Count > rowIndex && table1Column3.Children.Count > rowIndex)
                {
                    // A height of -1 clears the request so each cell falls back to its natural
                    // size. For example, heights of 40, 60 and 55 all become 60.
                    CangeSizeMainThread(rowIndex, -1);
                    double height = new[] { table1Column1.Children[rowIndex].Height, table1Column2.Children[rowIndex].Height, table1Column3.Children[rowIndex].Height
                    }.Max();
                    CangeSizeMainThread(rowIndex, height);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Debug, $"Error in ChangeRow more rows than cells Row: {rowIndex}, " +
                        $"Column 1 cells: {table1Column1.Children.Count}, " +
                        $" Column 2 cells: {table1Column2.Children.Count},  Column 3 cells: {table1Column3.Children.Count}");
                }
            }
            catch (Exception ex)
            {

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in ChangeRow", ex);
            }
        }

        /// <summary>
        /// Cambia de tamaño los items en el main thread porque si no tumba la app
        /// </summary>
        private void CangeSizeMainThread(int rowIndex, double height)
        {
            try
            {
                // This try only catches failures in posting the action, since the action itself
                // runs later.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    table1Column2.Children[rowIndex].HeightRequest = height;
                    table1Column1.Children[rowIndex].HeightRequest = height;
                    table1Column3.Children[rowIndex].HeightRequest = height;
                });
            }
            catch (Exception ex)
            {

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in CangeSizeMainThread", ex);
            }
        }
        
    }
}
