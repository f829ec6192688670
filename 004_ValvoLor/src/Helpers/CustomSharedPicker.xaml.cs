/*
 * Shows the entry of ItemsSource at SelectedIndex as centred text in a rounded, bordered label,
 * and opens a popup when the grid is tapped. Changes to ItemsSource or SelectedIndex go through
 * static property-changed callbacks that rewrite the label text, and index changes also raise
 * SelectedIndexChanged. The tap handler chooses a plain or search-bar popup by PickerType and
 * passes this control to it. Each callback and handler catches its own exceptions and writes them
 * to the local SQLite log, so errors never reach the UI thread.
 */
using System;
using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApi.Comun;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSharedPicker : Grid
    {
        /// <summary>
        /// Tags every log entry written from this control.
        /// </summary>
        private const LogContext _context = LogContext.CS_CustomSharedPicker;

        #region Database

        /// <summary>
        /// Resolved anew on each access, so every error log call builds a fresh path service.
        /// </summary>
        static string DbPath => new Services.DBPathService().GetDBPath();

        #endregion

        #region Events

        public event EventHandler SelectedIndexChanged;

        #endregion

        #region Constructor

        public CustomSharedPicker()
        {
            InitializeComponent();

            this.concaveFrame.Background = MobileApi.Comun.Models.ColorUtils.EntryConcaveBackground();
            // On low-quality devices the outer frame's 1-unit padding is dropped, so its black
            // background no longer shows as a border around the inner frame.
            this.paddingFrame.Padding = CommonRepository.IsLowQuality() ? new Thickness(0) : new Thickness(1);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Defaults to null, so the label stays empty until a list is bound.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
             BindableProperty.Create("ItemsSource", typeof(IList), typeof(CustomSharedPicker), null, BindingMode.TwoWay, null, ItemsChanged);

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Defaults to 0, so a newly bound list shows its first entry.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create("SelectedIndex", typeof(int), typeof(CustomSharedPicker), 0, BindingMode.TwoWay, null, IndexChanged);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public static readonly BindableProperty PickerTypeProperty =
            BindableProperty.Create("PickerType", typeof(MobileApi.Comun.Enums.CustomSharedPickerType), typeof(CustomSharedPicker), MobileApi.Comun.Enums.CustomSharedPickerType.BasicPicker, BindingMode.TwoWay);

        public MobileApi.Comun.Enums.CustomSharedPickerType PickerType
        {
            get => (MobileApi.Comun.Enums.CustomSharedPickerType)GetValue(PickerTypeProperty);
            set => SetValue(PickerTypeProperty, value);
        }

        /// <summary>
        /// The value 0 is only the default; FontSizeChanged is what copies a set value onto the
        /// label.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(int), typeof(CustomSharedPicker), 0, BindingMode.TwoWay, null, FontSizeChanged);

        public int FontSize
        {
            get { return (int)GetValue(FontSizeProperty); }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        public object SelectedItem
        {
            get
            {
                // With 3 items and SelectedIndex 3, Count <= SelectedIndex holds and the getter
                // returns null instead of indexing past the end.
                if (ItemsSource == null || ItemsSource.Count <= SelectedIndex)
                {
                    return null;
                }
                else
                {
                    return ItemsSource[SelectedIndex];
                }
            }
            set
            {
                // A null item resets the selection to the first entry rather than clearing it.
                if (value == null)
                {
                    this.SelectedIndex = 0;
                    return;
                }
                int index = ItemsSource.IndexOf(value);
                // IndexOf returns -1 for a value not in the list, which leaves the current
                // selection as it was.
                if (index >= 0)
                {
                    this.SelectedIndex = index;
                }
            }
        }

        #endregion

        #region Methods

        static void ItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var _checkBox = (CustomSharedPicker)bindable;
                IList list = (IList)newValue;
                // If the current index is past the end of the new list, the label keeps its
                // previous text.
                if (_checkBox != null && list != null && _checkBox.SelectedIndex < list.Count)
                {
                    _checkBox.txtCustomSharedPicker.Text = list[_checkBox.SelectedIndex].ToString();
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in ItemsChanged", ex);
            }
        }

        static void IndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var _checkBox = (CustomSharedPicker)bindable;

                if (_checkBox != null)
                {
                    // Handlers run before the label is updated, so during the event SelectedIndex
                    // is already new but the displayed text may still be the old entry.
                    _checkBox.NotifyIndexChanged();

                    // When ItemsSource is null or too short, the event is still raised but the
                    // label is left unchanged.
                    if (_checkBox.ItemsSource != null && _checkBox.SelectedIndex < _checkBox.ItemsSource.Count)
                    {
                        _checkBox.txtCustomSharedPicker.Text = _checkBox.ItemsSource[_checkBox.SelectedIndex].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in ItemsChanged", ex);
            }
        }

        static void FontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                int val = 12;
                var _checkBox = (CustomSharedPicker)bindable;

                // The parse succeeds whenever newValue is an int, and its result replaces the
                // starting 12.
                if (_checkBox != null && Int32.TryParse(newValue.ToString(), out val))
                {
                    _checkBox.txtCustomSharedPicker.FontSize = val;
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in ItemsChanged", ex);
            }
        }

        void NotifyIndexChanged()
        {
            try
            {
                // The null check skips raising the event when nothing is subscribed.
                if (SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in NotifyIndexChanged", ex);
            }
        }

        #endregion

        private void frmCustomSharedPicker_Tapped(object sender, EventArgs e)
        {
            try
            {
                // BasicPicker opens the plain list; every other PickerType value opens the
                // searchable one.
                if (this.PickerType == MobileApi.Comun.Enums.CustomSharedPickerType.BasicPicker)
                {
                    CustomNavigation.ShowPopUp(new CustomSharedPickerPopUp(this));
                }
                else
                {
                    CustomNavigation.ShowPopUp(new CustomSharedPickerSerchBarPopUp(this));
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in frmCustomSharedPicker_Tapped", ex);
            }
        }
    }
}
