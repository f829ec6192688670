/*
 * Collects bitmap renderings of specific PrintableGrid views nested inside this StackLayout and
 * hands them to subscribers through the OnJoinBitmaps event. DrawBitmap finds the grids by walking
 * a fixed view tree whose shape differs between Android and iOS. It asks each grid to render
 * itself and passes the resulting byte arrays, in the order the grids were found, inside a
 * PrintableHandlerModel. The walks match containers by exact type and fixed child index, so the
 * page layout must keep that shape. Failures are logged to the local database and give an empty or
 * partial result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using Xamarin.Forms;

namespace ValvoLor.Helpers
{
    public class PrintableView : StackLayout
    {
        const LogContext _context = LogContext.PrintableView;

        /// <summary>
        /// Byte image of this view; ImageRenderValid only checks that it is non-null, so an empty
        /// array still counts as valid.
        /// </summary>
        public byte[] ImageRender { get; set; }
        public bool ImageRenderValid => ImageRender != null;

        /// <summary>
        /// Raised by DrawBitmap with the collected images.
        /// </summary>
        public event EventHandler<PrintableHandlerModel> OnJoinBitmaps;

        public void DrawBitmap()
        {
            // With no subscriber the null-conditional call skips the whole expression, so no grid
            // is searched or rendered.
            OnJoinBitmaps?.Invoke(this, new PrintableHandlerModel(GetImageResource()));
        }

        /// <summary>
        /// Picks the walk for the current platform, renders each grid it finds and keeps only the
        /// images whose ImageRenderValid is true. Grids without an image are skipped, so the output
        /// can be shorter than the grid list and its indices need not match grid positions.
        /// </summary>
        List<byte[]> GetImageResource()
        {
            var bytesList = new List<byte[]>();
            try
            {
                var list = new List<byte[]>();
                var printableGrids = (new Services.SharedActionsService().GetDeviceType() == MobileApi.Comun.Enums.DeviceType.Android)
                    ? GetMainGridViewsAndroid()
                    : GetMainGridViewsIos();
                foreach (var grid in printableGrids)
                {
                    grid.DrawBitmap();
                    if (grid.ImageRenderValid)
                    {
                        list.Add(grid.ImageRender);
                    }
                }
                if (list.Count > 0)
                {
                    bytesList = list;
                }
            }
            catch (Exception exc)
            {
                // Any exception, including one raised inside a grid's DrawBitmap, discards images
                // already collected and returns an empty list.
                bytesList = new List<byte[]>();
                new LogRepository(new Services.DBPathService().GetDBPath()).SaveLog(_context, LogType.Error, "Error in GetImageResource", exc);
            }

            return bytesList;
        }

        /// <summary>
        /// Android walk: the first child of exact type Grid, its first ScrollView, that
        /// ScrollView's Content as a Frame, the inner Frame, whose Content is a StackLayout, then
        /// that StackLayout's first Grid. GetType() equality means subclasses of Grid or ScrollView
        /// are not matched.
        /// </summary>
        List<PrintableGrid> GetMainGridViewsAndroid()
        {
            List<PrintableGrid> gridsList = new List<PrintableGrid>();
            try
            {
                var list = this.Children;
                if (list != null)
                {
                    var view = list.FirstOrDefault(x => x.GetType() == typeof(Grid));
                    if (view != null)
                    {
                        list = ((Grid)view).Children;
                        view = list.FirstOrDefault(x => x.GetType() == typeof(ScrollView));
                        if (view != null)
                        {
                            view = ((ScrollView)view).Content;
                            if (view != null)
                            {
                                view = ((Frame)view).Content;
                                if (view != null)
                                {
                                    view = ((Frame)view).Content;
                                    if (view != null)
                                    {
                                        list = ((StackLayout)view).Children;
                                        view = list.FirstOrDefault(x => x.GetType() == typeof(Grid));
                                        if (view != null)
                                        {
                                            list = ((Grid)view).Children;
                                            // Slots 0 and 1 of the inner Grid hold PrintableGrids
                                            // directly, slots 2 and 3 wrap one in two nested
                                            // Frames, and slot 4 holds one directly. Output
                                            // follows slot order; for example, if slot 3's
                                            // innermost content is not a PrintableGrid it is
                                            // skipped and slot 4 is still checked.
                                            if (list != null && list.Count > 0 && list[0].GetType() == typeof(PrintableGrid))
                                            {
                                                gridsList.Add((PrintableGrid)list[0]);
                                            }
                                            if (list != null && list.Count > 1 && list[1].GetType() == typeof(PrintableGrid))
                                            {
                                                gridsList.Add((PrintableGrid)list[1]);
                                            }
                                            if (list != null && list.Count > 2)
                                            {
                                                // These are direct casts, not type checks: a slot 2
                                                // or 3 that is not a Frame throws, the catch logs
                                                // it, and the grids added up to that point are still
                                                // returned.
                                                view = ((Frame)list[2]).Content;
                                                if (view != null)
                                                {
                                                    view = ((Frame)view).Content;
                                                    if (view != null && view.GetType() == typeof(PrintableGrid))
                                                    {
                                                        gridsList.Add((PrintableGrid)view);
                                                    }
                                                }
                                            }
                                            if (list != null && list.Count > 3)
                                            {
                                                view = ((Frame)list[3]).Content;
                                                if (view != null)
                                                {
                                                    view = ((Frame)view).Content;
                                                    if (view != null && view.GetType() == typeof(PrintableGrid))
                                                    {
                                                        gridsList.Add((PrintableGrid)view);
                                                    }
                                                }
                                            }
                                            if (list != null && list.Count > 4 && list[4].GetType() == typeof(PrintableGrid))
                                            {
                                                var pGrid = (PrintableGrid)list[4];
                                                // A hidden slot-4 grid is left out of the collected
                                                // images.
                                                if (pGrid.IsVisible)
                                                {
                                                    gridsList.Add(pGrid);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                new LogRepository(new Services.DBPathService().GetDBPath()).SaveLog(_context, LogType.Error, "Error in GetMainGridViews", excp);
            }

            return gridsList;
        }

        /// <summary>
        /// Same walk as the Android one but with one Frame fewer: the Frame inside the ScrollView
        /// holds the StackLayout directly.
        /// </summary>
        List<PrintableGrid> GetMainGridViewsIos()
        {
            List<PrintableGrid> gridsList = new List<PrintableGrid>();
            try
            {
                var list = this.Children;
                if (list != null)
                {
                    var view = list.FirstOrDefault(x => x.GetType() == typeof(Grid));
                    if (view != null)
                    {
                        list = ((Grid)view).Children;
                        view = list.FirstOrDefault(x => x.GetType() == typeof(ScrollView));
                        if (view != null)
                        {
                            view = ((ScrollView)view).Content;
                            if (view != null)
                            {
                                view = ((Frame)view).Content;
                                if (view != null)
                                {
                                    list = ((StackLayout)view).Children;
                                    view = list.FirstOrDefault(x => x.GetType() == typeof(Grid));
                                    if (view != null)
                                    {
                                        list = ((Grid)view).Children;
                                        // Here only slot 0 is a direct PrintableGrid; slots 1 to 4
                                        // each wrap one in a single Frame, and slot 4 is again
                                        // taken only while visible.
                                        if (list != null && list.Count > 0 && list[0].GetType() == typeof(PrintableGrid))
                                        {
                                            gridsList.Add((PrintableGrid)list[0]);
                                        }
                                        if (list != null && list.Count > 1)
                                        {
                                            // A non-Frame child in slots 1 to 4 throws on this
                                            // cast, ending the walk with the grids found so far.
                                            view = ((Frame)list[1]).Content;
                                            if (view != null && view.GetType() == typeof(PrintableGrid))
                                            {
                                                gridsList.Add((PrintableGrid)view);
                                            }
                                        }
                                        if (list != null && list.Count > 2)
                                        {
                                            view = ((Frame)list[2]).Content;
                                            if (view != null && view.GetType() == typeof(PrintableGrid))
                                            {
                                                gridsList.Add((PrintableGrid)view);
                                            }
                                        }
                                        if (list != null && list.Count > 3)
                                        {
                                            view = ((Frame)list[3]).Content;
                                            if (view != null && view.GetType() == typeof(PrintableGrid))
                                            {
                                                gridsList.Add((PrintableGrid)view);
                                            }
                                        }
                                        if (list != null && list.Count > 4)
                                        {
                                            view = ((Frame)list[4]).Content;
                                            if (view != null && view.GetType() == typeof(PrintableGrid))
                                            {
                                                var pGrid = (PrintableGrid)view;
                                                if (pGrid.IsVisible)
                                                {
                                                    gridsList.Add(pGrid);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                new LogRepository(new Services.DBPathService().GetDBPath()).SaveLog(_context, LogType.Error, "Error in GetMainGridViews", excp);
            }

            return gridsList;
        }
    }

    /// <summary>
    /// Payload of OnJoinBitmaps: the images in grid order plus a platform-adjusted margin.
    /// </summary>
    public class PrintableHandlerModel
    {
        public List<byte[]> GridsList { get; set; }
        public int Margin { get; set; }

        public PrintableHandlerModel(List<byte[]> gridsList, int margin = 10)
        {
            this.GridsList = gridsList;
            // Margin is doubled on non-Android devices, so the default of 10 becomes 20 there;
            // this platform check goes through CommonRepository, not the service PrintableView
            // uses.
            this.Margin = CommonRepository.GetDeviceType() == MobileApi.Comun.Enums.DeviceType.Android ? margin : margin * 2;
        }
    }
}
