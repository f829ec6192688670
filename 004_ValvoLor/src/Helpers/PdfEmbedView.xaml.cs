/*
 * A Xamarin.Forms view that shows a PDF as swipeable pages in a carousel and switches between two
 * modes: a browsing mode, where the title, buttons and confirm grids are visible and swiping is
 * allowed, and a page-focused mode, where zoom gestures on the current page are enabled instead.
 * Handlers read a PdfEmbedViewBinding through GetBinding and write failures to a SQLite log
 * instead of throwing. Confirming a document subscribes to a static CommonUtils event, and the
 * callback removes that subscription before acting on the boolean result.
 */
using System;

using System.Linq;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfEmbedView : ContentView
    {
        /// <summary>
        /// Resolved once in the constructor and reused for every log write in this view.
        /// </summary>
        private readonly string DbPath;
        const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.View;

        public bool CanScroll;

        public PdfEmbedView()
        {
            // Set before CanScrollChanged runs, so that its catch block can already log to this
            // path.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            frameToEnable.Background= MobileApi.Comun.Models.ColorUtils.EnabledBackground();
            // Starts in browsing mode. At construction the binding is usually still null, so
            // swiping stays disabled until a later CanScrollChanged call finds a binding.
            CanScrollChanged(true);
        }

        /// <summary>
        /// Applies the document's read status once the view has a size. Readed greys the confirm
        /// frame and removes its tap recognizers so confirmation cannot fire again. ImposibleRead
        /// hides the frame and the confirm grid entirely. Any other status only writes a log entry.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            PdfEmbedViewBinding binding = GetBinding();
            if (binding != null)
            {
                if (binding.ReadAndAcceptedVisible == MobileApi.Comun.Enums.FileReadedStatus.Readed)
                {
                    frameToEnable.Background= MobileApi.Comun.Models.ColorUtils.DisabledBackground();
                    gridConfirm.GestureRecognizers.Clear();
                }
                else if (binding.ReadAndAcceptedVisible == MobileApi.Comun.Enums.FileReadedStatus.ImposibleRead)
                {
                    frameToEnable.IsVisible = false;
                    gridConfirm.IsVisible = false;
                    gridConfirm.GestureRecognizers.Clear();
                }
                else
                {
                    new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Error, "No es readed and confirmed");
                }
            }
            else
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Error, "Binding es null");
            }
        }

        /// <summary>
        /// Returns null when there is no binding context, or when the context is not a
        /// PdfEmbedViewBinding; in that case the cast exception is caught and logged.
        /// </summary>
        public PdfEmbedViewBinding GetBinding()
        {
            PdfEmbedViewBinding binding = null;
            try
            {
                if (BindingContext != null)
                {
                    binding = (PdfEmbedViewBinding)BindingContext;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Exception, "Error in GetBinding", ex);
                binding = null;
            }

            return binding;
        }

        /// <summary>
        /// Stores the carousel position in the binding's ActualPage; a missing context leaves it
        /// unchanged.
        /// </summary>
        public void ChangeCarrouselViewIndex(int index)
        {
            try
            {
                if (BindingContext != null)
                {
                    ((PdfEmbedViewBinding)BindingContext).ActualPage = index;
                }
            }
            catch (System.Exception ex)
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Exception, "Error in ChangeCarrouselViewIndex", ex);
            }
        }
       
        
        /// <summary>
        /// True means browsing mode and false means page-focused mode, and gestures get the
        /// opposite flag. Swiping needs a binding, TotalPagesCanScroll and canScroll all true: with
        /// a null binding, CanScrollChanged(true) still sets IsSwipeEnabled to false.
        /// </summary>
        public void CanScrollChanged(bool canScroll)
        {
            try
            {
                gridButton.IsVisible = canScroll;
                gridTittle.IsVisible = canScroll;
                gridConfirm.IsVisible = canScroll;
                EnableGestures(!canScroll);
                PdfEmbedViewBinding binding = GetBinding();
                pdfListView.IsSwipeEnabled = binding != null && binding.TotalPagesCanScroll ? canScroll : false;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Exception, "Error in VisibilityChanged", ex);
            }
        }

        /// <summary>
        /// Walks the visible views and updates gestures only on the one whose page Index matches
        /// the current item's Index. Each view is cast to ZoomGestureContainer holding a
        /// PdfPageItem, and a failed cast propagates to the caller's catch.
        /// </summary>
        private void EnableGestures(bool enable)
        {
            foreach (var item in pdfListView.VisibleViews)
            {
                if (((PdfPageItem)((ZoomGestureContainer)item).Content.BindingContext).Index == ((PdfPageItem)pdfListView.CurrentItem).Index)
                {
                    ((ZoomGestureContainer)item).UpdateGestures(enable);
                }
            }
        }


        private void backPage_Tapped(object sender, EventArgs e)
        {
            CanScrollChanged(true);
        }

        /// <summary>
        /// Records the new page index, recentres the page just left, then returns to browsing mode.
        /// </summary>
        private void pdfListView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            try
            {
                if (e.CurrentItem != null)
                {
                    PdfPageItem currentItem = (PdfPageItem)(e.CurrentItem);
                    ChangeCarrouselViewIndex(currentItem.Index);
                }

                //Determino que si cambiamos de documento lo centre
                if (e.PreviousItem != null)
                {
                    PdfPageItem previousItem = (PdfPageItem)(e.PreviousItem);
                    // previousItem.Index is used as a position in VisibleViews. With 3 visible
                    // views, indexes 0 to 2 pass this check and index 3 is skipped.
                    if (pdfListView.VisibleViews.Count() - 1 >= previousItem.Index)
                    {
                        ((ZoomGestureContainer)pdfListView.VisibleViews[previousItem.Index]).CenterAfterChange();
                    }
                }
                CanScrollChanged(true);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Exception, "Error in pdfListView_CurrentItemChanged", ex);
            }

        }

        /// <summary>
        /// Tapping the zoom container leaves page-focused mode, the same as the back button.
        /// </summary>
        private void zoomContainer_Tapped(object sender, EventArgs e)
        {
            CanScrollChanged(true);
        }
        /// <summary>
        /// Tapping the page image enters page-focused mode: the grids hide, swiping stops and zoom
        /// gestures turn on.
        /// </summary>
        private void imgPage_Tapped(object sender, EventArgs e)
        {
            CanScrollChanged(false);
        }


        private void btnSave_Tapped(object sender, EventArgs e)
        {
            try
            {

                PdfEmbedViewBinding binding = GetBinding();
                if (binding != null)
                {
                    // Writes the PDF bytes with a pdf extension, then opens the resulting file,
                    // passing the read status, document id and clandestine flag along.
                    var fileResult = new SharedActionsService().SaveFile( binding.PdfType, binding.PdfNameWithoutFormat, binding.PdfFile, "pdf");
                    new SharedActionsService().OpenFile(fileResult, binding.PdfFile, binding.PdfType,binding.DriverDocummentId,binding.ReadAndAcceptedVisible,true,binding.IsClandestine);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Exception, "Error in btnSave_Tapped", ex);
            }
        }

        private void btnConfirm_Tapped(object sender, EventArgs e)
        {
            try
            {

                PdfEmbedViewBinding binding = GetBinding();
                if (binding != null)
                {
                    new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Info, "Binding is not null"+binding.DriverDocummentId.ToString());
                    // Subscribes before starting the confirmation so the result reaches
                    // CommonUtilesBoolResult. Each tap adds one subscription, and each callback
                    // removes one.
                    CommonUtils.ComonUtilsHandler += CommonUtilesBoolResult;
                    new CommonUtils().ConfirmAndReadDocument(binding.DriverDocummentId,true,binding.IsClandestine);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Exception, "Error in btnSave_Tapped", ex);
            }
        }

        private void CommonUtilesBoolResult(object sender, object e)
        {
            try
            {
                // Unsubscribes first, so the static event no longer holds this view once the
                // result has arrived.
                CommonUtils.ComonUtilsHandler -= CommonUtilesBoolResult;
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Info, "Result llega ahora que funcione");
                // The event payload must be a bool; any other type throws and is logged by the
                // catch.
                if ((bool)e)
                {
                    // On a true result the page is popped and the confirm control is disabled,
                    // matching the Readed state in OnSizeAllocated.
                    CustomNavigation.PopPage();
                    frameToEnable.Background = MobileApi.Comun.Models.ColorUtils.DisabledBackground();
                    gridConfirm.GestureRecognizers.Clear();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog( LogContext.View,  MobileApi.Comun.LogType.Exception, "Error in CommonUtilesBoolResult", ex);
            }
        }
    }
}
