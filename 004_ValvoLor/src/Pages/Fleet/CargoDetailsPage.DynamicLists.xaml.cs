/*
 * Fills a cargo detail page with localized header text and builds its two item lists, shapes and
 * dimensions, in code rather than markup. The constructor loads the XAML and the header text from
 * whatever cargo is set at that moment. CreateDynamicLists reads the cargo's merchandise and, for
 * each section it has, creates templates, binds the list and shows that section's container. Both
 * methods read the same cargo field, which the _Cargo property exposes.
 */
using Newtonsoft.Json;
using ValvoLor.Helpers;
using ValvoLor.Models.Account;
using ValvoLor.Models.Fleet;
using ValvoLor.Pages.Account;
using ValvoLor.Pages.Jobs;
using ValvoLor.Services;
using ValvoLor.Services.Account;
using ValvoLor.Tools;
using ValvoLor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CargoDetailsPage : NorleliaView
    {
        /// <summary>
        /// Shared by both methods and the _Cargo property; it stays null until something assigns
        /// _Cargo.
        /// </summary>
        private ACargoFull cargo;

        /// <summary>
        /// A plain pass-through with no change notification, so assigning a cargo does not refresh
        /// labels already set or rebuild the lists.
        /// </summary>
        public ACargoFull _Cargo { get => cargo; set => cargo = value; }
        

        public CargoDetailsPage()
        {
            // Must run first, because it creates the named labels and list views that the next
            // call writes to.
            InitializeComponent();

            // Runs during construction, so the header text reflects the cargo as it is now, and
            // assigning _Cargo later does not update it.
            LoadInternalizedText();
        }

        /// <summary>
        /// Each localized pattern gets one value, and the null-conditional chains let this run with
        /// no cargo: the SKU and reference title become null, the reference count becomes 0, and
        /// the item name label gets null.
        /// </summary>
        private void LoadInternalizedText()
        {
            ShapesTitleLabel.Text = Catalog.Tag("Cargo_Shapes");
            DimensionsTitleLabel.Text = Catalog.Tag("Cargo_Dimensions");
            SkuHeader.Text = string.Format(Catalog.Tag("Cargo_Sku"), cargo?._Merchandise?.Sku);
            ReferenceTitleHeaderLabel.Text = string.Format(Catalog.Tag("Cargo_References"), cargo?._References?.Count ?? 0);
            ReferenceHeaderLabel.Text = string.Format(Catalog.Tag("Cargo_Reference"), cargo?._Merchandise?.ReferenceTitle);
            // The reference label's text is still filled in above, but it is shown only when the
            // merchandise has a non-empty reference title.
            ReferenceHeaderLabel.IsVisible = !string.IsNullOrEmpty(cargo?._Merchandise?.ReferenceTitle);
            ItemHeaderLabel.Text = cargo?._Merchandise?.Name;
        }

        /// <summary>
        /// Requires cargo and its _Merchandise to be set, because both are dereferenced without
        /// null checks. A section whose flag is false keeps its list unbound and its container's
        /// visibility unchanged.
        /// </summary>
        private void CreateDynamicLists()
        {
            if (cargo._Merchandise.HasShapes)
            {
                // Each shape row is a single black-bordered box whose background comes from the
                // item's Color and whose one-line label comes from its MerchandiseTypeString.
                ShapesDataTemplate = new DataTemplate(() =>
                {
                    CustomFrame _outerFrame = new CustomFrame
                    {
                        Padding = 5,
                        BorderColor = Color.Black,
                        HasShadow = false,
                        CornerRadius = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new Label
                        {
                            MaxLines = 1,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        }
                    };
                    // Both bindings are path-only, so they resolve against each row's binding
                    // context, which is one element of Shapes.
                    _outerFrame.SetBinding(VisualElement.BackgroundColorProperty, "Color");
                    _outerFrame.Content.SetBinding(Label.TextProperty, "MerchandiseTypeString");

                    return new ViewCell
                    {
                        View = new StackLayout
                        {
                            Children =
                            {
                                _outerFrame
                            }
                        }
                    };
                });

                ShapesListView.HasUnevenRows = false;

                // The template is assigned after the source. Uneven rows are turned on at the end
                // so each row can size to its bordered box.
                ShapesListView.ItemsSource = cargo._Merchandise.Shapes;
                ShapesListView.ItemTemplate = ShapesDataTemplate;
                ShapesListView.HasUnevenRows = true;

                // The container is revealed only here, after the list has its source and template.
                ShapesViewContainer.IsVisible = true;
            }

            if (cargo._Merchandise.HasDimensions)
            {
                // The four dimension templates share one box layout and differ only in the bound
                // property: Height, Widtht, Length and Weight. They are not used as list templates
                // directly but are stitched into one composite row below.
                HeightDataTemplate = new DataTemplate(() =>
                {
                    CustomFrame _outerFrame = new CustomFrame
                    {
                        Padding = 5,
                        BorderColor = Color.Black,
                        HasShadow = false,
                        CornerRadius = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new Label
                        {
                            MaxLines = 1,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        }
                    };
                    _outerFrame.SetBinding(VisualElement.BackgroundColorProperty, "Color");
                    _outerFrame.Content.SetBinding(Label.TextProperty, "Height");

                    return new ViewCell
                    {
                        View = new StackLayout
                        {
                            Children =
                            {
                                _outerFrame
                            }
                        }
                    };
                });

                WidthDataTemplate = new DataTemplate(() =>
                {
                    CustomFrame _innerFrame = new CustomFrame
                    {
                        Padding = 5,
                        BorderColor = Color.Black,
                        HasShadow = false,
                        CornerRadius = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new Label
                        {
                            MaxLines = 1,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        }
                    };
                    _innerFrame.SetBinding(VisualElement.BackgroundColorProperty, "Color");
                    // The path string is matched by name against the bound item's properties.
                    _innerFrame.Content.SetBinding(Label.TextProperty, "Widtht");

                    return new ViewCell
                    {
                        View = new StackLayout
                        {
                            Children =
                            {
                                _innerFrame
                            }
                        }
                    };
                });

                LengthDataTemplate = new DataTemplate(() =>
                {
                    CustomFrame _outerFrame = new CustomFrame
                    {
                        Padding = 5,
                        BorderColor = Color.Black,
                        HasShadow = false,
                        CornerRadius = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new Label
                        {
                            MaxLines = 1,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        }
                    };
                    _outerFrame.SetBinding(VisualElement.BackgroundColorProperty, "Color");
                    _outerFrame.Content.SetBinding(Label.TextProperty, "Length");

                    return new ViewCell
                    {
                        View = new StackLayout
                        {
                            Children =
                            {
                                _outerFrame
                            }
                        }
                    };
                });

                WeightDataTemplate = new DataTemplate(() =>
                {
                    CustomFrame _outerFrame = new CustomFrame
                    {
                        Padding = 5,
                        BorderColor = Color.Black,
                        HasShadow = false,
                        CornerRadius = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new Label
                        {
                            MaxLines = 1,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        }
                    };
                    _outerFrame.SetBinding(VisualElement.BackgroundColorProperty, "Color");
                    _outerFrame.Content.SetBinding(Label.TextProperty, "Weight");

                    return new ViewCell
                    {
                        View = new StackLayout
                        {
                            Children =
                            {
                                _outerFrame
                            }
                        }
                    };
                });

                DimensionsListView.HasUnevenRows = false;

                DimensionsListView.ItemsSource = cargo._Merchandise.Dimensions;
                // Each dimension row stacks four boxes taken out of fresh ViewCells from the
                // templates above, so one item shows as four stacked boxes for height, width,
                // length and weight, each tinted by its Color. The wrapper cells are discarded,
                // and the boxes inherit the row's binding context through their new parent
                // StackLayout. The templates are read each time a row is created, so they must be
                // assigned before the list renders, as they are above.
                DimensionsListView.ItemTemplate = new DataTemplate(() => new ViewCell
                {
                    View = new StackLayout
                    {
                        Children =
                        {
                            ((ViewCell)HeightDataTemplate.CreateContent()).View,
                            ((ViewCell)WidthDataTemplate.CreateContent()).View,
                            ((ViewCell)LengthDataTemplate.CreateContent()).View,
                            ((ViewCell)WeightDataTemplate.CreateContent()).View
                        }
                    }
                });
                // Turned on so each composite row can take the height of its four stacked boxes
                // rather than a single row height.
                DimensionsListView.HasUnevenRows = true;

                // As with shapes, the section appears only once its list is fully set up.
                DimensionsViewContainer.IsVisible = true;
            }
        }
    }
}
