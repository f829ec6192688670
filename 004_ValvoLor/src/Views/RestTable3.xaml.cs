/*
 * Keeps the rows of a four-column grid at equal height. Each cell in Column3 resizes its row when
 * its own size changes, and ChangeSizeManually resizes every row. A row is resized by queuing a
 * height request of -1 on its four cells, taking the tallest current cell height, and queuing that
 * height for all four. Errors and column count mismatches go to a log database whose path is read
 * once in the constructor.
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
    public partial class RestTable3 : Grid
    {
        /// <summary>
        /// Each log call opens a new LogRepository on this path.
        /// </summary>
        string DbPath;        
        private LogContext _context = LogContext.Error;

        public RestTable3()
        {
            InitializeComponent();                      
            var dbPath = new DBPathService();
            DbPath = dbPath.GetDBPath();
        }

        protected override void OnBindingContextChanged()
        {
            for (int i = 0; i < Column3.Children.Count; i++)
            {
                // Copies the loop counter so each handler keeps its own row index rather than the
                // final value of i.
                int index = i;
                Column3.Children[i].SizeChanged += (sender, e) => {
                    ChangeRow(index);                    
                };
            }            
            base.OnBindingContextChanged();
        }


        void ChangeSizeManually(object sender, EventArgs e)
        {
            try
            {
                // Unsubscribes while looping so the resizes made by ChangeRow do not re-enter this
                // handler; it is subscribed again afterwards.
                SizeChanged -= ChangeSizeManually;

                for (int i = 0; i < Column3.Children.Count; i++)
                {
                    ChangeRow(i);
                }
                SizeChanged += ChangeSizeManually;
            }
            catch (Exception ex)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(_context, LogType.Debug, "Error in ChangeSizeManually", ex);
            }            
        }

        void ChangeRow(int rowIndex)
        {
            try
            {
                // Acts only when all four columns have a cell at rowIndex; otherwise it logs the
                // four counts at Info level.
                if(Column1.Children.Count > rowIndex && Column2.Children.Count > rowIndex && Column3.Children.Count > rowIndex && Column4.Children.Count > rowIndex)
                {
                    // A request of -1 clears the fixed height so a cell can return to its natural
                    // size. For heights 40, 60, 30 and 50, the row is set to 60.
                    CangeSizeMainThread(rowIndex, -1);
                    double height = new[] {Column1.Children[rowIndex].Height, Column2.Children[rowIndex].Height, Column3.Children[rowIndex].Height, Column4.Children[rowIndex].Height }.Max();                    
                    CangeSizeMainThread(rowIndex, height);
                }
                else
                {
                    var logRepo = new LogRepository(DbPath);
                    logRepo.SaveLog(_context, LogType.Info, $"Error in ChangeRow more rows than cells Row: {rowIndex}, Column 1 cells: {Column1.Children.Count},  Column 2 cells: {Column2.Children.Count},  Column 3 cells: {Column3.Children.Count}, Column 4 cells: {Column4.Children.Count}");
                }
                
            }
            catch (Exception ex)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(_context, LogType.Debug, "Error in ChangeRow", ex);
            }
        }

        void CangeSizeMainThread(int rowIndex, double height)
        {
            try
            {
                // The four assignments are queued to the UI thread and run after this method
                // returns.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Column2.Children[rowIndex].HeightRequest = height;
                    Column1.Children[rowIndex].HeightRequest = height;
                    Column3.Children[rowIndex].HeightRequest = height;
                    Column4.Children[rowIndex].HeightRequest = height;
                });
            }
            catch (Exception ex)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(_context, LogType.Debug, "Error in CangeSizeMainThread", ex);
            }
        }
    }
}
