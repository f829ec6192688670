/*
 * Arranges a set of button views in a two-column grid named buttonsGrid, switching between two
 * buttons per row and one full-width button per row according to the device orientation. The
 * ButtonsLayout property copies the children of a supplied StackLayout into _Buttons. When the
 * binding context changes, LoadData moves those views into the grid, subscribes to their property
 * changes and calls AdaptView. OnSizeAllocated calls AdaptView again only when CommonRepository
 * reports an orientation different from the one stored in _Orientation. In horizontal mode,
 * SpanAllHorizontallViews widens a button across both columns when it is alone in its row or when
 * its partner's binding reports it not visible.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    /// <summary>
    /// A stackLayout wich innerlayout changes from horizontal to vertical 
    /// depending of the width and height
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdaptableButtonsLayout : StackLayout
    {

        #region --Constants
        /// <summary>
        /// Log category passed with every exception this control records.
        /// </summary>
        private const LogContext _context = LogContext.Button;
        #endregion

        #region --Atributes
        /// <summary>
        /// Last orientation acted on; OnSizeAllocated compares against it so the grid is rearranged
        /// only when the orientation changes.
        /// </summary>
        private ScreenOrientation _Orientation;
        /// <summary>
        /// Views taken from ButtonsLayout; LoadData places them in buttonsGrid in this order, which
        /// fixes how they are paired into rows.
        /// </summary>
        private List<View> _Buttons;

        private static string DbPath 
        {
            get
            {
                // A new DBPathService is created on each read; this is only read when an exception
                // is being logged.
                return new DBPathService().GetDBPath();
            }
        }
        #endregion

        #region --Properties
        /// <summary>
        /// Gets a value indicating whether this object is vertical
        /// </summary>
        /// <value><c>true</c> if this object is vertical; otherwise, <c>false</c>.</value>
        public bool IsVertical
        {
            get
            {
                return this._Orientation == ScreenOrientation.Vertical;
            }
        }
        #endregion

        /// <summary>
        /// Init this instance.
        /// </summary>
        public AdaptableButtonsLayout()
        {
            this._Buttons = new List<View>();
            // Starting at NotAllocated lets the first size allocation that reports a real
            // orientation run AdaptView.
            this._Orientation = ScreenOrientation.NotAllocated;
            InitializeComponent();
        }

        #region --Bindable properties
        #region ILayoutButton
        /// <summary>
        /// The buttons layout property.
        /// </summary>
        public static readonly BindableProperty ButtonsLayoutProperty =
    BindableProperty.Create(
        propertyName: "ButtonsLayout",
        returnType: typeof(View),
        declaringType: typeof(AdaptableButtonsLayout),
        defaultValue: default(View),
        propertyChanged: ButtonsLayoutPropertyChanged);

        /// <summary>
        /// Gets or sets the buttons layout.
        /// </summary>
        /// <value>The buttons layout.</value>
        public View ButtonsLayout
        {
            get { return (View)GetValue(ButtonsLayoutProperty); }
            set { SetValue(ButtonsLayoutProperty, value); }
        }

        /// <summary>
        /// Buttonses the layout property changed.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        private static void ButtonsLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var Layout = bindable as AdaptableButtonsLayout;
                if (Layout != null)
                {
                    // A null value or one that is not a StackLayout throws here; the exception is
                    // only logged, and _Buttons keeps its previous contents.
                    var newLayout = (StackLayout)newValue;
                    // Only the list is replaced; the grid is not rebuilt until LoadData runs on a
                    // binding context change.
                    Layout._Buttons = newLayout.Children.ToList();
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, $"Error in {nameof(ButtonsLayoutPropertyChanged)}", e);
            }
        }
        #endregion
        #endregion

        #region --Events

        /// <summary>
        /// Ons the size allocated.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            // Width and height are ignored; only a change of reported orientation triggers
            // rearrangement, which keeps the frequent size allocations cheap.
            var _ActualOrientation = CommonRepository.DeviceOrientation();
            if (_ActualOrientation != this._Orientation)
            {
                this._Orientation = _ActualOrientation;
                AdaptView();
            }
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Ons the binding context changed.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            LoadData();
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        private void LoadData()
        {
            try
            {
                //Remove previous buttons and their subscriptions
                for (int ictr = 0; ictr < buttonsGrid.Children.Count(); ictr++)
                {
                    // Unsubscribing before Clear stops removed views from calling back into this
                    // layout.
                    buttonsGrid.Children[ictr].PropertyChanged -= BindingPropertyChanged;
                }
                buttonsGrid.Children.Clear();

                //Create as rows as _buttons in _buttons list
                buttonsGrid.RowDefinitions.Clear();
                // One Auto row per button, which is what vertical mode needs because it gives each
                // button its own row; in horizontal mode the surplus rows stay empty.
                for (int ictr = 0; ictr < _Buttons.Count(); ictr++)
                {
                    buttonsGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = GridLength.Auto
                    });
                }

                //Add and position all buttons two rows by row
                int rowCounter = 0;
                int columnCounter = 0;

                // Buttons 0 and 1 go to row 0 in columns 0 and 1, and button 2 goes to row 1,
                // column 0. After an even index the column moves right; after an odd index it
                // wraps to the next row.
                for (int ictr = 0; ictr < _Buttons.Count(); ictr++)
                {
                    var button = _Buttons[ictr];
                    buttonsGrid.Children.Add(button, columnCounter, rowCounter);
                    if (ictr % 2 == 0) { columnCounter++; }
                    else
                    {
                        columnCounter = 0;
                        rowCounter++;
                    }
                }
                //Suscribe to tall buttons IsVisible changed event
                for (int ictr = 0; ictr < buttonsGrid.Children.Count(); ictr++)
                {
                    // These subscriptions let a visibility change reflow the horizontal spans
                    // through BindingPropertyChanged.
                    buttonsGrid.Children[ictr].PropertyChanged += BindingPropertyChanged;
                }

                //Adapt the depth to the width
                AdaptView();
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, $"Error in {nameof(LoadData)}", e);
            }
        }

        /// <summary>
        /// Bindings the property changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BindingPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // In vertical mode every button already spans both columns, so visibility changes
                // need no work; NotAllocated counts as horizontal here.
                if (e.PropertyName == nameof(View.IsVisible) && !this.IsVertical)
                {
                    SpanAllHorizontallViews();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, $"Error in {nameof(BindingPropertyChanged)}", ex);
            }
        }
        #endregion


        #region --Methods

        /// <summary>
        /// Adapts all view's children layout horizontal or vertical
        /// </summary>
        private void AdaptView()
        {
            try
            {
                if (this.IsVertical)
                {
                    for (int ictr = 0; ictr < buttonsGrid.Children.Count(); ictr++)
                    {
                        var button = buttonsGrid.Children[ictr];
                        // The row equals the child index, so three buttons occupy rows 0, 1 and 2
                        // at full width.
                        Grid.SetRow(button, ictr);
                        Grid.SetColumn(button, 0);
                        Grid.SetColumnSpan(button, 2);
                    }
                }
                else//Horizontal:
                {
                    //Each button
                    int rowCounter = 0;
                    int columnCounter = 0;
                    for (int ictr = 0; ictr < buttonsGrid.Children.Count(); ictr++)
                    {
                        var button = buttonsGrid.Children[ictr];
                        Grid.SetRow(button, rowCounter);
                        Grid.SetColumn(button, columnCounter);
                        // Resetting the span to 1 undoes full-width spans left from vertical mode
                        // before SpanAllHorizontallViews widens the ones that need it.
                        Grid.SetColumnSpan(button, 1);
                        if (ictr % 2 == 0) //Left Column
                        {
                            columnCounter++;
                        }
                        else //Right Column
                        {
                            columnCounter = 0;
                            rowCounter++;
                        }
                    }
                    //Span visible == false button !!!
                    SpanAllHorizontallViews();
                }

            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, $"Error in {nameof(AdaptView)}", e);
            }
        }

        /// <summary>
        /// Spans all horizontall views
        /// </summary>
        private void SpanAllHorizontallViews()
        {
            try
            {
                // Distinct rows used by any child, kept in ascending order.
                List<int> rows = new List<int>() { };

                for (int ictr = 0; ictr < buttonsGrid.Children.Count(); ictr++)
                {
                    var button = buttonsGrid.Children[ictr];
                    int row = Grid.GetRow(button);
                    if (!rows.Contains(row))
                    {
                        rows.Add(row);
                    }
                    rows = rows.OrderBy(x => x).ToList();
                }

                foreach (var row in rows)
                {
                    View[] buttonsForRow = buttonsGrid.Children.Where(x => Grid.GetRow(x) == row).OrderBy(x => Grid.GetColumn(x)).ToArray();
                    // A row holding a single button, such as the third of three, gives that button
                    // both columns.
                    if (buttonsForRow.Count() < 2)
                    {
                        var button = buttonsForRow[0];
                        Grid.SetColumn(button, 0);
                        Grid.SetColumnSpan(button, 2);
                    }
                    else
                    {
                        var button1 = buttonsForRow[0];
                        // The BindingContext must be a CustomButtonBinding, or the cast throws and
                        // the rest of the pass is abandoned and logged. Its Visible flag, not
                        // View.IsVisible, decides the spans.
                        var button1Visible = ((MobileApi.Comun.BindingModels.CustomButtonBinding)button1.BindingContext).Visible;
                        var button2 = buttonsForRow[1];
                        var button2Visible = ((MobileApi.Comun.BindingModels.CustomButtonBinding)button2.BindingContext).Visible;
                        // Equal visibility on both keeps the pair side by side in one column each.
                        if ((button1Visible && button2Visible) || (!button1Visible && !button2Visible))//Two visible, two span 1
                        {
                            Grid.SetColumn(button1, 0);
                            Grid.SetColumnSpan(button1, 1);
                            Grid.SetColumn(button2, 1);
                            Grid.SetColumnSpan(button2, 1);
                        }
                        else if (button1Visible && !button2Visible)//Column1 visible -> 0 span 2
                        {
                            // The visible first button covers both columns, while the second stays
                            // assigned to column 1.
                            Grid.SetColumn(button1, 0);
                            Grid.SetColumnSpan(button1, 2);
                            Grid.SetColumn(button2, 1);
                            Grid.SetColumnSpan(button2, 1);
                        }
                        else if (!button1Visible && button2Visible)//Column2 visible -> 1 span 2
                        {
                            // The visible second button moves to column 0 and spans both columns,
                            // and the first moves to column 1. On the next pass, ordering by
                            // column therefore treats the second button as first.
                            Grid.SetColumn(button1, 1);
                            Grid.SetColumnSpan(button1, 1);
                            Grid.SetColumn(button2, 0);
                            Grid.SetColumnSpan(button2, 2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, $"Errro in {nameof(SpanAllHorizontallViews)}", e);
            }
        }        

        #endregion
    }
}
