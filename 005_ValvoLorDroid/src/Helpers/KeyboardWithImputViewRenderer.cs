/*
 * Watches the text inputs inside a KeyboardWithImputView's front Grid and reports keyboard use to
 * the element through BackVisivilityChange. SetHandlers walks the Grid's direct children and
 * subscribes Focused and Unfocused on inputs it finds directly, inside a Frame, or inside a Frame
 * nested in a Frame. QuitHandlers repeats the same walk to unsubscribe. Gaining focus hides the
 * back content and records the focused input, losing focus shows it again, and the element's
 * HideKeyboard event detaches everything and clears focus. Each method catches its own exceptions
 * and writes them to the SQLite log instead of throwing.
 */
using Android.Content;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using System.Linq;
using ValvoLor.Droid.Services;
using ValvoLor.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValvoLor.Helpers.KeyboardWithImputView), typeof(ValvoLor.Droid.Helpers.KeyboardWithImputViewRenderer))]
namespace ValvoLor.Droid.Helpers
{
    
    public class KeyboardWithImputViewRenderer : ViewRenderer<KeyboardWithImputView, Android.Widget.GridLayout>
    {
        string DbPath;
        private const LogContext _context = LogContext.Controls;
        /// <summary>
        /// Matching compares exact runtime types, so a subclass of Entry or Editor not listed here
        /// is ignored.
        /// </summary>
        private Type[] entryTypes = new Type[] { typeof(CustomEditor), typeof(CustomEntry), typeof(BorderlessEntry), typeof(Editor), typeof(Entry) };
        private Type[] editorTypes = new Type[] { typeof(CustomEditor), typeof(Editor) };
        /// <summary>
        /// Frame containers that are searched for an input, up to two levels deep.
        /// </summary>
        private Type[] frameTypes = new Type[] { typeof(Frame), typeof(CustomFrame) };
        /// <summary>
        /// The input last focused through KeyBoardShow; UnFocusView clears it.
        /// </summary>
        View FocusedView;

        /// <summary>
        /// The database path for error logging is resolved once, when the renderer is built.
        /// </summary>
        public KeyboardWithImputViewRenderer(Context context) : base(context) {
            DbPath = new DBPathService().GetDataBasePath(); }
        protected override void OnElementChanged(ElementChangedEventArgs<KeyboardWithImputView> e)
        {
            try
            {
                base.OnElementChanged(e);
                // Nothing is subscribed when the renderer is being detached from its element.
                if (e.NewElement != null)
                {
                    SetHandlers();
                    Element.HideKeyboard += ManualHideKeyboard; 
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in OnElementChanged", ex);
            }
        }

        private void ManualHideKeyboard(object sender, EventArgs e)
        {
            try
            {
                // Handlers are detached before unfocusing, so the Unfocused event raised by
                // Unfocus never reaches HideKeyBoard. Only another OnElementChanged or
                // KeyBoardShow call in this class subscribes them again.
                QuitHandlers();
                UnFocusView();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ManualHideKeyboard", ex);
            }
        }

        private void QuitHandlers()
        {
            try
            {
                // This if governs the whole for statement, so with no Element nothing is
                // unsubscribed.
                if (Element != null)


                    for (int i = 0; i < (Element.FrontView as Grid).Children.Count(); i++)
                    {
                        // FrontView must be a Grid; otherwise the cast yields null, the Children
                        // access throws, and the walk ends with a logged error.
                        if (entryTypes.Contains((Element.FrontView as Grid).Children[i].GetType()))
                        {
                            (Element.FrontView as Grid).Children[i].Unfocused -= HideKeyBoard;
                            (Element.FrontView as Grid).Children[i].Focused -= KeyBoardShow;
                        }
                        else if (frameTypes.Contains((Element.FrontView as Grid).Children[i].GetType()))
                        {
                            // A frame's Content is tested for an input first, then for a nested
                            // frame whose Content is an input. A null Content throws, which stops
                            // the walk for every later child.
                            if (entryTypes.Contains(((Element.FrontView as Grid).Children[i] as Frame).Content.GetType()))
                            {
                                ((Element.FrontView as Grid).Children[i] as Frame).Content.Unfocused -= HideKeyBoard;
                                ((Element.FrontView as Grid).Children[i] as Frame).Content.Focused -= KeyBoardShow;
                            }
                            else if (frameTypes.Contains(((Element.FrontView as Grid).Children[i] as Frame).Content.GetType()) &&
                                entryTypes.Contains((((Element.FrontView as Grid).Children[i] as Frame).Content as Frame).Content.GetType()))
                            {
                                (((Element.FrontView as Grid).Children[i] as Frame).Content as Frame).Content.Unfocused -= HideKeyBoard;
                                (((Element.FrontView as Grid).Children[i] as Frame).Content as Frame).Content.Focused -= KeyBoardShow;
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in QuitHandlers", ex);
            }
        }

        /// <summary>
        /// Each call adds one subscription per matching input, so a second call without
        /// QuitHandlers in between would deliver every event twice.
        /// </summary>
        private void SetHandlers()
        {
            try
            {
                for (int i = 0; i < (Element.FrontView as Grid).Children.Count(); i++)
                {
                    // Uses the same exact-type tests and frame nesting as QuitHandlers, so both
                    // walks touch the same inputs.
                    if (entryTypes.Contains((Element.FrontView as Grid).Children[i].GetType()))
                    {
                        (Element.FrontView as Grid).Children[i].Unfocused += HideKeyBoard;
                        (Element.FrontView as Grid).Children[i].Focused += KeyBoardShow;
                    }
                    else if (frameTypes.Contains((Element.FrontView as Grid).Children[i].GetType()))
                    {
                        if (entryTypes.Contains(((Element.FrontView as Grid).Children[i] as Frame).Content.GetType()))
                        {
                            ((Element.FrontView as Grid).Children[i] as Frame).Content.Unfocused += HideKeyBoard;
                            ((Element.FrontView as Grid).Children[i] as Frame).Content.Focused += KeyBoardShow;
                        }
                        else if (frameTypes.Contains(((Element.FrontView as Grid).Children[i] as Frame).Content.GetType()) &&
                            entryTypes.Contains((((Element.FrontView as Grid).Children[i] as Frame).Content as Frame).Content.GetType()))
                        {
                            (((Element.FrontView as Grid).Children[i] as Frame).Content as Frame).Content.Unfocused += HideKeyBoard;
                            (((Element.FrontView as Grid).Children[i] as Frame).Content as Frame).Content.Focused += KeyBoardShow;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SetHandlers", ex);
            }
        }

        /// <summary>
        /// Runs when any watched input loses focus and asks the element to show its back content
        /// again.
        /// </summary>
        private void HideKeyBoard(object sender, FocusEventArgs e)
        {
            try
            {
                Element.BackVisivilityChange(true);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in HideKeyBoard", ex);
            }
        }

        private void KeyBoardShow(object sender, FocusEventArgs e)
        {
            try
            {
                // Handlers are removed during the visibility change and then added back. Focus
                // events raised during the change skip these handlers, and each input keeps a
                // single subscription.
                QuitHandlers();
                Element.BackVisivilityChange(false);
                SetHandlers();
                // The sender is the input that raised Focused. It is stored so a manual keyboard
                // hide can unfocus it later.
                FocusView(sender as View);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in KeyBoardShow", ex);
            }
        }

        /// <summary>
        /// If view is null, FocusedView becomes null and the Focus call throws, which is logged.
        /// </summary>
        private void FocusView(View view)
        {
            try
            {
                FocusedView = view;
                FocusedView.Focus();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in FocusView", ex);
            }
        }

        /// <summary>
        /// Does nothing when no input has been focused through KeyBoardShow since the last clear.
        /// </summary>
        private void UnFocusView()
        {
            try
            {
                if (FocusedView != null)
                {
                    FocusedView.Unfocus();
                    FocusedView = null;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in UnFocusView", ex);
            }
        }
    }   
}
