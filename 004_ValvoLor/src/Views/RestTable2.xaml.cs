/*
 * Keeps the six cells of each row in this grid at one height, where row i is the i-th child of
 * each of Column1 to Column6. When a Column6 cell or the grid itself changes size, ChangeRow
 * clears that row's height requests, then asks every cell in the row for the tallest current cell
 * height. All height writes are posted to the main thread. Errors and uneven column counts are
 * logged to the database at DbPath.
 */
using System;
using System.Linq;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestTable2 : Grid
    {
        string DbPath;
        private LogContext _context = LogContext.RestTable;

        public RestTable2()
        {
            InitializeComponent();
            // The path is resolved once here and reused for each log write.
            DbPath = new Services.DBPathService().GetDBPath();
        }

        protected override void  OnBindingContextChanged()
        {
            for (int i = 0; i < Column6.Children.Count; i++)
            {
                // Each handler needs its own copy of the row number; capturing i directly would
                // give every handler the loop's final value.
                var index = i;
                Column6.Children[i].SizeChanged += (sender, e) => { ChangeRow(index); };
            }
            base.OnBindingContextChanged();
        }

        private void ChangeSizeManually(object sender, EventArgs e)
        {
            try
            {
                // Detaching first stops the height changes made below from calling this handler
                // again while it is still running.
                SizeChanged -= ChangeSizeManually;
                // Column3's count sets how many rows are checked; ChangeRow itself guards and logs
                // any row that another column lacks.
                for (int i = 0; i < Column3.Children.Count; i++)
                {
                    ChangeRow(i);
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
                // A row is resized only if every column has a cell at this index; otherwise the
                // counts are logged as an alert.
                if (Column1.Children.Count > rowIndex &&
                    Column2.Children.Count > rowIndex &&
                    Column3.Children.Count > rowIndex &&
                    Column4.Children.Count > rowIndex &&
                    Column5.Children.Count > rowIndex &&
                    Column6.Children.Count > rowIndex)
                {
                    // A height of -1 clears the request so each cell can size itself. Example:
                    // cell heights 20, 35, 20, 20, 20, 20 give 35 for all six.
                    CangeSizeMainThread(rowIndex, -1);
                    double maxHeight = new double[] {
                        Column1.Children[rowIndex].Height,
                        Column2.Children[rowIndex].Height,
                        Column3.Children[rowIndex].Height,
                        Column4.Children[rowIndex].Height,
                        Column5.Children[rowIndex].Height,
                        Column6.Children[rowIndex].Height }.Max();
                    CangeSizeMainThread(rowIndex, maxHeight);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Alert,
                        $"Error in ChangeRow more rows than cells Row: {rowIndex}, Column 1 cells: {Column1.Children.Count},  Column 2 cells: {Column2.Children.Count},  Column 3 cells: {Column3.Children.Count}, Column 4 cells: {Column4.Children.Count}, Column 5 cells: {Column5.Children.Count}, Column 6 cells: {Column6.Children.Count}");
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
                // Only errors raised while queuing are caught by this try; the lambda runs later
                // on the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Column2.Children[rowIndex].HeightRequest = height;
                    Column1.Children[rowIndex].HeightRequest = height;
                    Column3.Children[rowIndex].HeightRequest = height;
                    Column4.Children[rowIndex].HeightRequest = height;
                    Column5.Children[rowIndex].HeightRequest = height;
                    Column6.Children[rowIndex].HeightRequest = height;
                });
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CangeSizeMainThread", e);
            }
        }
    }
}
