/*
 * Builds, entirely in code, the list cell for one cargo trip. The cell is a rounded grey frame
 * split into a narrow column with the logo and cargo id, and a wide column holding two matching
 * dark cards, pickup on the left and delivery on the right. Each card stacks a date, a name, a
 * direction and a boxed index. All of them are filled by data bindings to property names on the
 * cell's binding context, so the method itself reads no data. A tap anywhere on the outer frame
 * raises CargoItem_Tapped. The cell is returned typed as object, which matches the Func<object>
 * factory that a Xamarin.Forms DataTemplate accepts.
 */
using MobileApi.Comun.Enums;
using ValvoLor.Helpers;
using Xamarin.Forms;

namespace ValvoLor.Pages.Fleet {

    public partial class TravelsPage : NorleliaView {

                /// <summary>Builds the cell shown for each cargo trip.</summary>
                private object CreateCargoItem() {
                    // A new cell and view tree are built on every call, so each row gets its own
                    // controls and its own tap recognizer. The string binding paths below resolve
                    // against whatever BindingContext the list assigns to this cell.
                    var cell = new ViewCell();

                    // IsClippedToBounds keeps child content inside the 15-unit rounded corners.
                    // The top and bottom margins of 5 leave a 10-unit gap between stacked rows.
                    var cargoFrame = new Frame {
                        CornerRadius = 15,
                        Padding = new Thickness(10, 15, 10, 15),
                        BorderColor = Color.Black,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.FromRgb(215, 218, 218),
                        Margin = new Thickness(0, 5, 0, 5)
                    };
                    // The recognizer sits on the frame rather than on an inner label, so taps on
                    // the padding also count. The frame inherits the cell's BindingContext, so the
                    // sender passed to the handler carries the row's item.
                    var tapGesture = new TapGestureRecognizer();
                    tapGesture.Tapped += CargoItem_Tapped;
                    cargoFrame.GestureRecognizers.Add(tapGesture);

                    var cargoStack = new StackLayout();

                    var cargoGrid = new Grid();
                    // Star widths are shared out in proportion after column spacing, which
                    // defaults to 6. For 300 units of width this gives 294 × 0.15 = 44.1 for the
                    // logo column and 249.9 for the route column.
                    cargoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.15, GridUnitType.Star) });
                    cargoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.85, GridUnitType.Star) });

                    var logoStack = new StackLayout {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
                    // Grid.Column is an attached property that is read at layout time, so it can
                    // be set before the view is added to the grid.
                    Grid.SetColumn(logoStack, 0);

                    var logo = new ImageSvgView {
                        VerticalOptions = LayoutOptions.End,
                        HeightRequest = 40,
                        WidthRequest = 40
                    };
                    // Every row shows the same logo, which comes from LocalResources.logo through
                    // the bindable property.
                    logo.SetValue(ImageSvgView.ImageResourceProperty, LocalResources.logo);
                    logoStack.Children.Add(logo);

                    var cargoIdLabel = new Label {
                        TextColor = Color.Black,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 20
                    };
                    // Binding paths are plain strings and are checked only at run time. A misspelt
                    // or missing property leaves the label empty and throws no exception.
                    cargoIdLabel.SetBinding(Label.TextProperty, "IdCargoCliente");
                    logoStack.Children.Add(cargoIdLabel);
                    cargoGrid.Children.Add(logoStack);

                    var routeStack = new StackLayout();
                    Grid.SetColumn(routeStack, 1);

                    var routeGrid = new Grid();
                    // Two equal star columns give the pickup and delivery cards the same width
                    // whatever their text length. After the default spacing of 6, each card gets
                    // half of what remains.
                    routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.50, GridUnitType.Star) });
                    routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.50, GridUnitType.Star) });

                    // Pickup card
                    var arrivalStack = new StackLayout {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    Grid.SetColumn(arrivalStack, 0);

                    var arrivalFrame = new Frame {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HasShadow = false,
                        Padding = new Thickness(10),
                        CornerRadius = 15,
                        BorderColor = Color.Black,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.FromRgb(20, 34, 58)
                    };
                    Grid.SetColumn(arrivalFrame, 0);

                    var arrivalGrid = new Grid {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    };
                    // Four auto rows hold, from top to bottom, the date, the name, the direction
                    // and the index badge. Each row is sized to its content.
                    arrivalGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    arrivalGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    arrivalGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    arrivalGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var arrivalDateLabel = new Label {
                        FontSize = 12,
                        HorizontalTextAlignment = TextAlignment.Center
                    };
                    Grid.SetRow(arrivalDateLabel, 0);
                    arrivalDateLabel.SetBinding(Label.TextProperty, "ArrivalDate");
                    // The date's text colour is bound rather than fixed, so each item chooses it.
                    // When the item gives no value, the label keeps its default colour on the dark
                    // background.
                    arrivalDateLabel.SetBinding(Label.TextColorProperty, "ArrivalDateColor");
                    arrivalGrid.Children.Add(arrivalDateLabel);

                    var arrivalNameLabel = new Label {
                        TextColor = Color.White,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = 12
                    };
                    Grid.SetRow(arrivalNameLabel, 1);
                    arrivalNameLabel.SetBinding(Label.TextProperty, "ArrivalName");
                    arrivalGrid.Children.Add(arrivalNameLabel);

                    var arrivalDirectionLabel = new Label {
                        TextColor = Color.White,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = 12
                    };
                    Grid.SetRow(arrivalDirectionLabel, 2);
                    arrivalDirectionLabel.SetBinding(Label.TextProperty, "ArrivalDirection");
                    arrivalGrid.Children.Add(arrivalDirectionLabel);

                    // The badge is a white frame centred in its row; it is sized by its label plus
                    // the bound padding.
                    var arrivalIndexFrame = new Frame {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        BorderColor = Color.Black,
                        BackgroundColor = Color.White,
                        IsClippedToBounds = true
                    };
                    Grid.SetRow(arrivalIndexFrame, 3);
                    // The corner radius and padding come from the same IndexRadius and
                    // IndexPadding properties that the delivery badge binds. The item therefore
                    // decides the shape of both badges at once.
                    arrivalIndexFrame.SetBinding(Frame.CornerRadiusProperty, "IndexRadius");
                    // Frame inherits PaddingProperty from Layout, which is why the binding names
                    // the Layout field.
                    arrivalIndexFrame.SetBinding(Xamarin.Forms.Layout.PaddingProperty, "IndexPadding");

                    var arrivalIndexLabel = new Label {
                        TextColor = Color.Black,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 13
                    };
                    arrivalIndexLabel.SetBinding(Label.TextProperty, "ArrivalIndex");
                    // A Frame holds a single Content view, so the label is its only child.
                    arrivalIndexFrame.Content = arrivalIndexLabel;
                    arrivalGrid.Children.Add(arrivalIndexFrame);

                    arrivalFrame.Content = arrivalGrid;
                    arrivalStack.Children.Add(arrivalFrame);
                    // Only the outer arrivalStack is added to routeGrid. Its column 0 setting
                    // places the pickup card in the left half.
                    routeGrid.Children.Add(arrivalStack);

                    // Delivery card
                    var destinationStack = new StackLayout {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    // The delivery card repeats the pickup card's structure but sits in column 1
                    // and binds to the Destination* paths. Any layout change to one card has to be
                    // copied to the other to keep them aligned.
                    Grid.SetColumn(destinationStack, 1);

                    var destinationFrame = new Frame {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HasShadow = false,
                        Padding = new Thickness(10),
                        CornerRadius = 15,
                        BorderColor = Color.Black,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.FromRgb(20, 34, 58)
                    };
                    Grid.SetColumn(destinationFrame, 0);

                    var destinationGrid = new Grid {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    };
                    // These rows follow the same four-row order as the pickup card: date, name,
                    // direction, index.
                    destinationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    destinationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    destinationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    destinationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var destinationDateLabel = new Label {
                        FontSize = 12,
                        HorizontalTextAlignment = TextAlignment.Center
                    };
                    Grid.SetRow(destinationDateLabel, 0);
                    destinationDateLabel.SetBinding(Label.TextProperty, "DestinationDate");
                    // This label has its own colour binding, DestinationDateColor, so the pickup
                    // and delivery dates can be coloured independently.
                    destinationDateLabel.SetBinding(Label.TextColorProperty, "DestinationDateColor");
                    destinationGrid.Children.Add(destinationDateLabel);

                    var destinationNameLabel = new Label {
                        TextColor = Color.White,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = 12
                    };
                    Grid.SetRow(destinationNameLabel, 1);
                    destinationNameLabel.SetBinding(Label.TextProperty, "DestinationName");
                    destinationGrid.Children.Add(destinationNameLabel);

                    var destinationDirectionLabel = new Label {
                        TextColor = Color.White,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = 12
                    };
                    Grid.SetRow(destinationDirectionLabel, 2);
                    destinationDirectionLabel.SetBinding(Label.TextProperty, "DestinationDirection");
                    destinationGrid.Children.Add(destinationDirectionLabel);

                    var destinationIndexFrame = new Frame {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        BorderColor = Color.Black,
                        BackgroundColor = Color.White,
                        IsClippedToBounds = true
                    };
                    Grid.SetRow(destinationIndexFrame, 3);
                    // The badge shares IndexRadius and IndexPadding with the pickup badge, so both
                    // badges always match.
                    destinationIndexFrame.SetBinding(Frame.CornerRadiusProperty, "IndexRadius");
                    destinationIndexFrame.SetBinding(Xamarin.Forms.Layout.PaddingProperty, "IndexPadding");

                    var destinationIndexLabel = new Label {
                        TextColor = Color.Black,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 13
                    };
                    // Only the label text, DestinationIndex, differs between the two badges.
                    destinationIndexLabel.SetBinding(Label.TextProperty, "DestinationIndex");
                    destinationIndexFrame.Content = destinationIndexLabel;
                    destinationGrid.Children.Add(destinationIndexFrame);

                    destinationFrame.Content = destinationGrid;
                    destinationStack.Children.Add(destinationFrame);
                    routeGrid.Children.Add(destinationStack);

                    // The tree is assembled from the inside out: route grid into the route stack,
                    // route stack into the right column, and the cargo grid into the outer stack.
                    routeStack.Children.Add(routeGrid);
                    cargoGrid.Children.Add(routeStack);
                    cargoStack.Children.Add(cargoGrid);
                    // The outer frame becomes the root of the visual tree; the tap recognizer
                    // attached to it above covers the whole row.
                    cargoFrame.Content = cargoStack;
                    cell.View = cargoFrame;
                    // Assigning cell.View last means the finished tree is attached in one step
                    // before the cell is returned.
                    return cell;
                }
    }
}
