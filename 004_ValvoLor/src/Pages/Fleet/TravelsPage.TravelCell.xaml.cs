/*
 * Builds in code the list cell for one travel. The cell is a rounded blue card holding a purple
 * header with the trip id, date range and distance, a repeater of route legs, a repeater of loads,
 * an optional public comment block and a tappable map button. Every value is bound to the cell's
 * binding context, including the header column widths and font sizes, so the bound travel item
 * decides the layout as well as the text. The two repeaters are registered by name in a scope
 * attached to the cell, so each cell can be searched for them on its own.
 */
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    public partial class TravelsPage : NorleliaView
    {
        /// <summary>
        /// Each call builds a new element tree with its own name scope, so no control is shared
        /// between cells and every cell can be used on its own.
        /// </summary>
        private ViewCell CreateTravelCell()
        {
            // Header: client trip id, date range and distance
            var headerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };

            // Column widths are bound instead of fixed, so each row's header proportions follow
            // its item; if a binding fails to resolve, the column keeps the default star width.
            var column0 = new ColumnDefinition();
            column0.SetBinding(ColumnDefinition.WidthProperty, "HeaderColumn0");
            headerGrid.ColumnDefinitions.Add(column0);

            var column1 = new ColumnDefinition();
            column1.SetBinding(ColumnDefinition.WidthProperty, "HeaderColumn1");
            headerGrid.ColumnDefinitions.Add(column1);

            var column2 = new ColumnDefinition();
            column2.SetBinding(ColumnDefinition.WidthProperty, "HeaderColumn2");
            headerGrid.ColumnDefinitions.Add(column2);

            var travelIdLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White
            };
            Grid.SetColumn(travelIdLabel, 0);
            // Font size is bound per column like the widths, so a long value such as the date
            // range can be given a smaller size by the item.
            travelIdLabel.SetBinding(Label.FontSizeProperty, "HeaderColumn0TextSize");
            travelIdLabel.SetBinding(Label.TextProperty, "IdViajeCliente");
            headerGrid.Children.Add(travelIdLabel);

            var datesLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White
            };
            Grid.SetColumn(datesLabel, 1);
            datesLabel.SetBinding(Label.FontSizeProperty, "HeaderColumn1TextSize");
            datesLabel.SetBinding(Label.TextProperty, "RangosFechas");
            headerGrid.Children.Add(datesLabel);

            var distanceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White
            };
            Grid.SetColumn(distanceLabel, 2);
            distanceLabel.SetBinding(Label.FontSizeProperty, "HeaderColumn2TextSize");
            distanceLabel.SetBinding(Label.TextProperty, "DistanceDescriptionString");
            headerGrid.Children.Add(distanceLabel);

            var headerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            headerStack.Children.Add(headerGrid);

            // The purple frame carries the header colour; its padding of 10 keeps the labels clear
            // of the rounded corners.
            var headerFrame = new Frame
            {
                Padding = new Thickness(10),
                CornerRadius = 15,
                BorderColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                BackgroundColor = Color.Purple,
                Content = headerStack
            };

            var headerBorderStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            headerBorderStack.Children.Add(headerFrame);

            // This black frame has a padding of 1 and the same corner radius, so the purple frame
            // inside it shows a one-unit black outline. There is no bottom margin because the legs
            // repeater below adds its own top margin of 10.
            var headerBorderFrame = new Frame
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(1),
                CornerRadius = 15,
                BorderColor = Color.Black,
                IsClippedToBounds = true,
                BackgroundColor = Color.Black,
                Content = headerBorderStack
            };

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 0, 0)
            };
            contentStack.Children.Add(headerBorderFrame);

            // Route legs
            var trayectosListView = new RepeaterView
            {
                StyleId = "trayectosListView",
                Margin = new Thickness(10, 10, 10, 0)
            };
            trayectosListView.SetBinding(RepeaterView.ItemsSourceProperty, "Trayectos");
            // CreateTravelTemplate is called once for every cell, so each repeater gets its own
            // template instance.
            trayectosListView.SetValue(RepeaterView.ItemTemplateProperty, CreateTravelTemplate());
            contentStack.Children.Add(trayectosListView);

            // Loads
            var cargosListView = new RepeaterView
            {
                StyleId = "cargosListView",
                Margin = new Thickness(10, 10, 10, 0)
            };
            cargosListView.SetBinding(RepeaterView.ItemsSourceProperty, "Cargas");
            // The template wraps CreateCargoItem as a factory, so that method runs once for every
            // load item the repeater renders.
            cargosListView.SetValue(RepeaterView.ItemTemplateProperty, new DataTemplate(CreateCargoItem));
            contentStack.Children.Add(cargosListView);

            // Public comment
            var commentStack = new StackLayout
            {
                Margin = new Thickness(10),
                Orientation = StackOrientation.Vertical
            };
            // The whole comment block, title included, is hidden when PublicComentVisible is
            // false. The title text is bound too, not a fixed string.
            commentStack.SetBinding(VisualElement.IsVisibleProperty, "PublicComentVisible");

            var commentTitleLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 20
            };
            commentTitleLabel.SetBinding(Label.TextProperty, "PublicComent");
            commentStack.Children.Add(commentTitleLabel);

            // The minimum height of 20 keeps the white description box visible even when the
            // description is empty.
            var commentGrid = new Grid
            {
                MinimumHeightRequest = 20
            };
            var commentLabel = new Label
            {
                Padding = new Thickness(3),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 20,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            commentLabel.SetBinding(Label.TextProperty, "PublicComentDescription");
            commentGrid.Children.Add(commentLabel);
            commentStack.Children.Add(commentGrid);
            contentStack.Children.Add(commentStack);

            // Route map button
            var mapStack = new StackLayout
            {
                Margin = new Thickness(25, 15, 25, 15)
            };
            // The tap is attached to the surrounding stack, not to the button. The handler
            // therefore receives the stack, whose binding context is the travel item inherited
            // from the cell.
            var mapTap = new TapGestureRecognizer();
            mapTap.Tapped += btnTravelRoute_Tapped;
            mapStack.GestureRecognizers.Add(mapTap);

            var mapButton = new CustomButtonWithPicture();
            // The button's binding context is the item's ShowMap value, so the button's own
            // bindings resolve against that object and not against the travel.
            mapButton.SetBinding(BindableObject.BindingContextProperty, "ShowMap");
            mapStack.Children.Add(mapButton);
            contentStack.Children.Add(mapStack);

            var cardFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 15,
                BorderColor = Color.Black,
                BackgroundColor = Color.FromHex("#3F9CD9"),
                IsClippedToBounds = true,
                Margin = new Thickness(0, 5, 0, 30),
                Content = contentStack
            };

            var cell = new ViewCell
            {
                View = cardFrame
            };

            // The scope lets code find the two repeaters on a given cell by name. The registered
            // names match their StyleIds, and because every cell has its own scope, the same names
            // never clash across cells.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("trayectosListView", trayectosListView);
            nameScope.RegisterName("cargosListView", cargosListView);

            return cell;
        }
    }
}
