/*
 * Keeps the five column stacks of a table aligned so each row's cells share one height. Every cell
 * in Column3 gets a SizeChanged handler that realigns its own row, and ChangeSizeManually realigns
 * every row. Realigning a row clears its five HeightRequest values, takes the largest current
 * Height at that index and applies it to all five, with UI writes queued to the main thread.
 * Errors and column count mismatches go to the SQLite log at DbPath.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestTable1G1 : Grid
    {
        string DbPath;
        /// <summary>
        /// Tag under which every log entry written here is stored.
        /// </summary>
        LogContext _context = LogContext.LogRestTable1G1;

        public RestTable1G1()
        {
            InitializeComponent();
            DbPath = new DBPathService().GetDBPath();
        }
        protected override void OnBindingContextChanged()
        {
            for (int index = 0; index < Column3.Children.Count; index++)
            {
                // Copies the loop counter so each handler keeps its own row number; capturing
                // index itself would leave every handler with the final count.
                var i = index;
                Column3.Children[index].SizeChanged += (sender, e) => ChangeRow(i); 
            }
            base.OnBindingContextChanged();
        }

        private void ChangeSizeManually(object sender, EventArgs e)
        {
            try
            {
                // Detached while rows are processed and attached again afterwards, so a resize
                // raised during the loop does not reenter this handler.
                SizeChanged -= ChangeSizeManually;
                for (int index = 0; index < Column3.Children.Count; index++)
                {
                    ChangeRow(index);
                }
                SizeChanged += ChangeSizeManually;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeSizeManually", ex);
            }
        }

        private void ChangeRow(int rowIndex)
        {
            try
            {
                // Only rows present in all five columns are aligned; for example, rowIndex 3 with
                // Column5 holding three cells is only logged as a warning.
                if (Column1.Children.Count > rowIndex && 
                    Column2.Children.Count > rowIndex &&
                    Column3.Children.Count > rowIndex &&
                    Column4.Children.Count > rowIndex &&
                    Column5.Children.Count > rowIndex )
                {
                    // A height of -1 clears the request so the cells can fall back to their
                    // natural size.
                    CangeSizeMainThread(rowIndex, -1);
                    // For cell heights 20, 35, 18, 40 and 22 the whole row is set to 40.
                    double maxHeight = new double[]
                { Column1.Children[rowIndex].Height, Column2.Children[rowIndex].Height, Column3.Children[rowIndex].Height, Column4.Children[rowIndex].Height, Column5.Children[rowIndex].Height }.Max();

                    CangeSizeMainThread(rowIndex, maxHeight);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Warning, $"Error in ChangeRow more rows than cells Row: {rowIndex}, Column 1 cells: {Column1.Children.Count},  Column 2 cells: {Column2.Children.Count},  Column 3 cells: {Column3.Children.Count}, Column 4 cells: {Column4.Children.Count}, Column 5 cells: {Column5.Children.Count}");
                }
                
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeRow", e);
            }
        }

        private void CangeSizeMainThread(int rowIndex, double height)
        {
            try
            {
                // The catch covers only queuing the work; an exception inside the lambda surfaces
                // later on the main thread, outside this try.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Column2.Children[rowIndex].HeightRequest = height;
                    Column1.Children[rowIndex].HeightRequest = height;
                    Column3.Children[rowIndex].HeightRequest = height;
                    Column4.Children[rowIndex].HeightRequest = height;
                    Column5.Children[rowIndex].HeightRequest = height;
                });
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CangeSizeMainThread", e);
            }
            
        }
    }
}
