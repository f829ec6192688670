/*
 * A yes/no picker on a Grid that shows a YesOrNoBinding's Value as two checkboxes.
 * OnBindingContextChanged loads the boxes. The two handlers keep at most one box checked and raise
 * YesOrNoValueChanged when a box becomes checked. GetCheckedValue turns the pair back into a
 * CheckResult. Errors are saved to a SQLite log.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YesOrNoView : Grid {
        private const LogContext _context = LogContext.Views;
        /// <summary>
        /// Static, so each new instance overwrites it; the catch blocks open their LogRepository
        /// with it.
        /// </summary>
        private static string DbPath;

        /// <summary>
        /// Holds the last YesOrNoBinding context so the handlers can read CanBeNull; it stays null
        /// until such a context arrives.
        /// </summary>
        private YesOrNoBinding _binding;

        public event EventHandler<YoNValueChangedEventArgs> YesOrNoValueChanged;

        public YesOrNoView() {
            DbPath = new Services.DBPathService().GetDBPath();

            this.InitializeComponent();
        }

        protected override void OnBindingContextChanged() {
            try {
                base.OnBindingContextChanged();

                object _dynamicBindingContext = BindingContext;

                // The exact type check skips subclasses of YesOrNoBinding, so they leave the
                // previous _binding and box states in place.
                if (_dynamicBindingContext != null && _dynamicBindingContext.GetType() == typeof(YesOrNoBinding)) {
                    var _bindingContext = (YesOrNoBinding)_dynamicBindingContext;

                    _binding = _bindingContext;

                    // Handlers are detached so that loading the value raises no
                    // YesOrNoValueChanged and doesn't run the exclusivity logic; a NoOne value
                    // leaves both boxes clear.
                    chkYes.CheckedChanged -= chkYes_CheckedChanged;
                    chkNo.CheckedChanged -= chkNo_CheckedChanged;

                    chkYes.IsChecked = _bindingContext.Value == MobileApi.Comun.Enums.CheckResult.Yes;
                    chkNo.IsChecked = _bindingContext.Value == MobileApi.Comun.Enums.CheckResult.No;

                    chkYes.CheckedChanged += chkYes_CheckedChanged;
                    chkNo.CheckedChanged += chkNo_CheckedChanged;
                }
            }
            catch (Exception _ex) {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in OnBindingContextChanged", _ex);
            }
        }

        private void chkYes_CheckedChanged(object sender, CheckedChangedEventArgs e) {
            try {
                // If unchecking Yes would leave no answer and the binding forbids that, Yes is
                // rechecked. This re-enters this handler with e.Value true, which raises the
                // event. Without a binding, the empty state stays.
                if (!e.Value && !chkNo.IsChecked) {
                    if (_binding != null && !_binding.CanBeNull) {
                        chkYes.IsChecked = true;
                    }
                }
                else if (e.Value && chkNo.IsChecked) {
                    chkNo.IsChecked = false;
                }

                // Only a newly checked box raises the event: true for Yes, false for No.
                if (e.Value) {
                    OnValueChanged(this, new YoNValueChangedEventArgs(GetCheckedValue() == MobileApi.Comun.Enums.CheckResult.Yes));
                }
            }
            catch (Exception _ex) {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in chkYes_CheckedChanged", _ex);
            }
        }

        /// <summary>
        /// Mirrors chkYes_CheckedChanged with the two boxes swapped.
        /// </summary>
        private void chkNo_CheckedChanged(object sender, CheckedChangedEventArgs e) {
            try {
                if (!e.Value && !chkYes.IsChecked) {
                    if (_binding != null && !_binding.CanBeNull) {
                        chkNo.IsChecked = true;
                    }
                }
                else if (e.Value && chkYes.IsChecked) {
                    chkYes.IsChecked = false;
                }

                if (e.Value) {
                    OnValueChanged(this, new YoNValueChangedEventArgs(GetCheckedValue() == MobileApi.Comun.Enums.CheckResult.Yes));
                }
            }
            catch (Exception _ex) {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in chkNo_CheckedChanged", _ex);
            }
        }

        public MobileApi.Comun.Enums.CheckResult GetCheckedValue() {
            MobileApi.Comun.Enums.CheckResult _value = MobileApi.Comun.Enums.CheckResult.NoOne;

            try {
                // Both boxes checked or both clear maps to NoOne, which is also returned if
                // reading the boxes throws.
                if ((chkYes.IsChecked && chkNo.IsChecked) || (!chkYes.IsChecked && !chkNo.IsChecked)) {
                    _value = MobileApi.Comun.Enums.CheckResult.NoOne;
                }
                else if (chkYes.IsChecked) {
                    _value = MobileApi.Comun.Enums.CheckResult.Yes;
                }
                else {
                    _value = MobileApi.Comun.Enums.CheckResult.No;
                }
            }
            catch (Exception _ex) {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in GetCheckedValue", _ex);
            }

            return _value;
        }

        protected virtual void OnValueChanged(object sender, YoNValueChangedEventArgs e) {
            YesOrNoValueChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// The setter adds a subscriber instead of replacing one, so assigning twice keeps both
        /// handlers.
        /// </summary>
        public EventHandler<YoNValueChangedEventArgs> ValueChangedHandler {
            get => YesOrNoValueChanged;
            set => YesOrNoValueChanged += value;
        }
    }
}
