/*
 * A Grid control that hosts two swappable views, a front and a background, and rearranges them and
 * the app menus when the soft keyboard opens or closes and when a phone changes orientation. The
 * FrontView and BackGroundView properties push their values into the named children frontView and
 * backView through property-changed callbacks. BackVisivilityChange records the keyboard state,
 * and OnSizeAllocated reads it to reapply the layout after each orientation change.
 * ManualHideKeyboard restores the menus and raises HideKeyboard. Errors in every method are
 * written to the SQLite log instead of being thrown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using MobileApi.Comun;
using ValvoLor.Services;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using Xamarin.Forms.Internals;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KeyboardWithImputView : Grid
    {
        public static readonly BindableProperty FrontViewProperty = BindableProperty.Create("FrontView",
            typeof(View),
            typeof(KeyboardWithImputView),
            null,
            BindingMode.OneWay,
            propertyChanged : FrontPropertyChanged);

        public static readonly BindableProperty BackGroundViewProperty = BindableProperty.Create("BackGroundView",
            typeof(View),
            typeof(KeyboardWithImputView),
            null,
            BindingMode.OneWay,
            propertyChanged : BackgroundPropertyChanged);

        public static readonly BindableProperty HasToHideInVerticalProperty = BindableProperty.Create("HasToHideInVertical",
            typeof(bool),
            typeof(KeyboardWithImputView),
            true,
            BindingMode.OneWay);

        public static readonly BindableProperty AutomaticTopVisivilityProperty = BindableProperty.Create("AutomaticTopVisivility",
            typeof(bool),
            typeof(KeyboardWithImputView),
            true,
            BindingMode.OneWay);

        // Commons
        private const LogContext _context = LogContext.KeyboardWithImputView;
        /// <summary>
        /// Built anew on each access and used only to open the log repository.
        /// </summary>
        private static string DbPath => new DBPathService().GetDBPath();

        /// <summary>
        /// True while the keyboard is taken as open; only BackVisivilityChange sets it, as the
        /// inverse of its argument.
        /// </summary>
        private bool _KeyboardOpened;
        /// <summary>
        /// Last orientation handled; OnSizeAllocated compares it with the device orientation so the
        /// layout work runs only on a change.
        /// </summary>
        private ScreenOrientation _ScreenOrientation;
        private DeviceType _DeviceType;
        /// <summary>
        /// Raised by ManualHideKeyboard so subscribers can dismiss the keyboard.
        /// </summary>
        public EventHandler HideKeyboard;
        

        public KeyboardWithImputView()
        {
            _ScreenOrientation = default(ScreenOrientation);
            _DeviceType = new SharedActionsService().GetDeviceType();
            _KeyboardOpened = false;

            InitializeComponent();


            // Resize mode makes the Android window shrink for the soft keyboard instead of
            // panning, so the layout is reallocated when the keyboard shows.
            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }


        public View FrontView
        {
            get { return (View)GetValue(FrontViewProperty); }
            set { SetValue(FrontViewProperty, value); }
        }

        public View BackGroundView
        {
            get { return (View)GetValue(BackGroundViewProperty); }
            set { SetValue(BackGroundViewProperty, value); }
        }

        public bool HasToHideInVertical
        {
            get { return (bool)GetValue(HasToHideInVerticalProperty); }
            set { SetValue(HasToHideInVerticalProperty, value); }
        }

        public bool AutomaticTopVisivility
        {
            get { return (bool)GetValue(AutomaticTopVisivilityProperty); }
            set { SetValue(AutomaticTopVisivilityProperty, value); }
        }

        /// <summary>
        /// Places the new view inside frontView; a failed cast is logged and the old content stays.
        /// </summary>
        static void FrontPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                ((KeyboardWithImputView)bindable).frontView.Content = (View)newValue;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Error in {nameof(FrontPropertyChanged)}", ex.Message);
            }
        }

        /// <summary>
        /// Same as FrontPropertyChanged but for backView.
        /// </summary>
        static void BackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                ((KeyboardWithImputView)bindable).backView.Content = (View)newValue;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Error in {nameof(BackgroundPropertyChanged)}", ex.Message);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                // Repeated size allocations in the same orientation, such as keyboard resizes,
                // skip this block.
                if (_ScreenOrientation != CommonRepository.DeviceOrientation())
                {
                    _ScreenOrientation = CommonRepository.DeviceOrientation();

                    if (!CommonRepository.IsTablet())
                    {

                        // Example: a phone turned horizontal with the keyboard open and
                        // HasToHideInVertical false hides the background and moves the front down
                        // by 20. When HasToHideInVertical is true, BackVisivilityChange has
                        // already hidden it.
                        if (_ScreenOrientation == ScreenOrientation.Horizontal && _KeyboardOpened)
                        {
                            if (!HasToHideInVertical)
                            {
                                backView.IsVisible = false;
                                frontView.Margin = new Thickness(0, DierectionPadding, 0, 0);
                            }

                            if (AutomaticTopVisivility)
                            {
                                CustomNavigation.SetTopMenuVisibility(false);
                            }
                        }
                        else
                        {
                            // In vertical mode BackVisivilityChange leaves the background alone
                            // when HasToHideInVertical is false, so it is restored here with zero
                            // margin.
                            if (_ScreenOrientation == ScreenOrientation.Vertical && !HasToHideInVertical)
                            {
                                backView.IsVisible = true;
                                frontView.Margin = new Thickness(0);
                            }


                            if (AutomaticTopVisivility)
                            {
                                CustomNavigation.SetTopMenuVisibility(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Error in {nameof(OnSizeAllocated)}", ex.Message);

            }

            // Called after the try block so layout continues even if the adjustment threw.
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Top margin for the front view while the background is hidden: 30 in vertical, 20
        /// otherwise.
        /// </summary>
        private int DierectionPadding
        {
            get { 
                return _ScreenOrientation == ScreenOrientation.Vertical ? 30 : 20;
            }
        }

        /// <summary>
        /// The host passes false when the keyboard opens and true when it closes.
        /// </summary>
        public void BackVisivilityChange(bool visivility)
        {
            try
            {
                _KeyboardOpened = !visivility;

                // Skipped only in vertical orientation with HasToHideInVertical false. Example:
                // vertical, HasToHideInVertical true, argument false hides the bottom menu and the
                // background and sets a top margin of 30.
                if (_ScreenOrientation != ScreenOrientation.Vertical || HasToHideInVertical)
                {
                    ValvoLor.CustomNavigation.SetBottomMenuVisibility(visivility);
                    backView.IsVisible = visivility;
                    frontView.Margin = visivility ? new Thickness(0) : new Thickness(0, DierectionPadding, 0, 0);
                }
                
                
                if (!CommonRepository.IsTablet())
                {
                    // In horizontal orientation with the keyboard open the top menu follows the
                    // argument (hidden). In every other case on a phone it is shown.
                    if (_ScreenOrientation == ScreenOrientation.Horizontal && _KeyboardOpened)
                    {
                        if (AutomaticTopVisivility)
                        {
                            CustomNavigation.SetTopMenuVisibility(visivility);
                        }
                    }
                    else if (!CommonRepository.IsTablet() && AutomaticTopVisivility)
                    {
                        CustomNavigation.SetTopMenuVisibility(true);
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Error in {nameof(BackVisivilityChange)}", ex.Message);
            }
        }

        /// <summary>
        /// Shows the menus on phones, then raises HideKeyboard; it leaves _KeyboardOpened and the
        /// background unchanged.
        /// </summary>
        public void ManualHideKeyboard()
        {
            try
            {
                if (!CommonRepository.IsTablet() && AutomaticTopVisivility)
                {
                    CustomNavigation.SetMenuVisibility(true);
                }
                HideKeyboard?.Invoke(this, new EventArgs());
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Error in {nameof(ManualHideKeyboard)}", ex.Message);
            }
        }

    }
}
