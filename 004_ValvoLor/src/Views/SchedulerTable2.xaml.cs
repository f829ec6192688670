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
    public partial class SchedulerTable2 : Grid
    {
        /// <summary>
        /// Database route in android and ios
        /// </summary>
        private string DbPath;
        /// <summary>
        /// Current logging context
        /// </summary>
        private LogContext _context = LogContext.TableControl;

        /// <summary>
        /// Constructor 
        /// </summary>
        public SchedulerTable2()
        {
            InitializeComponent();
            DbPath = new DBPathService().GetDBPath();
        }
      
    
        #region Method to make the table look similar to a table

        /// <summary>
        /// Invoked whenever the BindingContext of the parent changed, to try a new render the heights.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            for (int i = 0; i < table2Column4.Children.Count; i++)
            {
                int index = i;
                table2Column4.Children[i].SizeChanged += (sender, e) =>
                {
                    ChangeRow(index);
                };
            }           
            base.OnBindingContextChanged();
        }       

        /// <summary>
        /// update all the rows manually to see the change after the binding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeSizeManually(object sender, EventArgs e)
        {
            try
            {
                this.SizeChanged -= ChangeSizeManually;
                for (int i = 0; i < table2Column3.Children.Count; i++)
                {
                    ChangeRow(i);
                }
                this.SizeChanged += ChangeSizeManually;
            }
            catch (Exception ec)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(_context, LogType.Error, "Error in ChangeSizeManually", ec);
            }
           
        }

        /// <summary>
        /// Takes the row of the received index and changes its height to the cell with the highest height
        /// </summary>
        /// <param name="rowIndex"></param>
        private void ChangeRow(int rowIndex)
        {
            try
            {
                //Give most cells the same height to flip the scheduler as in a table 
                if (table2Column1.Children.Count > rowIndex && table2Column2.Children.Count > rowIndex
                    && table2Column3.Children.Count > rowIndex && table2Column4.Children.Count > rowIndex)
                {
                    CangeSizeMainThread(rowIndex, -1);
                    var height = new[] {
                        table2Column1.Children[rowIndex].Height,
                        table2Column2.Children[rowIndex].Height,
                        table2Column3.Children[rowIndex].Height,
                        table2Column4.Children[rowIndex].Height
                    }.Max();
                    CangeSizeMainThread(rowIndex, height);
                }
                else
                {
                    var logRepo = new LogRepository(DbPath);
                    logRepo.SaveLog(_context, LogType.Warning, $"Error in ChangeRow more rows than cells Row: {rowIndex}, Column 1 cells: {table2Column1.Children.Count},  Column 2 cells: {table2Column2.Children.Count},  Column 3 cells: {table2Column3.Children.Count} column 4 cells: {table2Column4.Children.Count}");
                }

            }
            catch (Exception e)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(_context, LogType.Error, "Error in ChangeRow", e);
            }

        }
        /// <summary>
        /// Changes height to target cell on the main thread
        /// </summary>
        /// <param name="index"></param>
        /// <param name="height"></param>
        private void CangeSizeMainThread(int index, double height)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    table2Column2.Children[index].HeightRequest = height;
                    table2Column1.Children[index].HeightRequest = height;
                    table2Column3.Children[index].HeightRequest = height;
                    table2Column4.Children[index].HeightRequest = height;
                });
            }
            catch (Exception e)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(_context, LogType.Error, "Error in CangeSizeMainThread", e);
            }
        }

        #endregion
    }
}
