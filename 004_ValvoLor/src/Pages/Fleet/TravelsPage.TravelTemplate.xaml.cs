/*
 * Builds the list item template for the travels page in code. Each item becomes a ViewCell: two
 * nested rounded frames around a grid split 3:1. The left column holds a row of four tappable
 * icons with two bound text lines beneath them. The right column holds a fixed icon and a bound
 * preview label, and the whole column is tappable. Every image, text, size and visibility path is
 * a binding resolved against the cell's own item. The frame colour is the only thing shared
 * between cells.
 */
using System;
using MobileApi.Comun.Enums;
using ValvoLor.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    public partial class TravelsPage : NorleliaView
    {
        /// <summary>
        /// Used for both the outer frame's border and its background, so with that frame's 1-unit
        /// padding it shows as a thin coloured rim around the white inner frame.
        /// </summary>
        private static readonly Color TravelFrameColor = Color.FromRgb(20, 34, 58);

        /// <summary>
        /// The lambda is a factory that is called for each cell built, so every cell gets fresh
        /// controls and its own handler subscriptions rather than sharing instances.
        /// </summary>
        private DataTemplate CreateTravelTemplate()
        {
            return new DataTemplate(() =>
            {
                var resourcesGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };
                // One equal star column per icon; the column indices 0–3 passed below must stay in
                // step with this count.
                for (int i = 0; i < 4; i++)
                    resourcesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Each icon's image path comes from the item, while its tap goes to a page
                // handler, so the four handlers must tell items apart from the tapped view or its
                // context.
                resourcesGrid.Children.Add(CreateResourceIcon(0, "DriverSource", Driver_Tapped));
                resourcesGrid.Children.Add(CreateResourceIcon(1, "CoDriverSource", CoDriver_Tapped));
                resourcesGrid.Children.Add(CreateResourceIcon(2, "VehicleSource", Vehicle_Tapped));
                resourcesGrid.Children.Add(CreateResourceIcon(3, "TrailerSource", Trailer_Tapped));

                var resourcesLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill
                };
                resourcesLayout.Children.Add(resourcesGrid);

                var destinationLayout = new StackLayout
                {
                    Margin = new Thickness(0, 5, 0, 0)
                };
                // Shows or hides both text lines together, leaving only the icon row when the
                // item's flag is false.
                destinationLayout.SetBinding(VisualElement.IsVisibleProperty, "HasToShowDestination");
                Grid.SetColumn(destinationLayout, 0);
                destinationLayout.Children.Add(CreateDestinationLabel("DateRanges"));
                destinationLayout.Children.Add(CreateDestinationLabel("Destination"));

                var travelLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(travelLayout, 0);
                travelLayout.Children.Add(resourcesLayout);
                travelLayout.Children.Add(destinationLayout);

                var cargoIcon = new ImageSvgView
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // Set directly rather than bound, so this icon is the same on every cell.
                cargoIcon.SetValue(ImageSvgView.ImageResourceProperty, LocalResources.cargas);

                var cargoLabel = new Label
                {
                    MaxLines = 1,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                cargoLabel.SetBinding(Label.TextProperty, "CargosPreview");
                // The font size is bound too, so each item can shrink or grow its own preview
                // text.
                cargoLabel.SetBinding(Label.FontSizeProperty, "CargosPreviewSize");
                Grid.SetColumn(cargoLabel, 1);

                var cargoTap = new TapGestureRecognizer();
                // The recognizer is attached to the whole right-hand layout, so tapping either the
                // icon or the label fires the same handler.
                cargoTap.Tapped += CargoTripIdentifier_Tapped;

                var cargoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(cargoLayout, 1);
                cargoLayout.GestureRecognizers.Add(cargoTap);
                cargoLayout.Children.Add(cargoIcon);
                cargoLayout.Children.Add(cargoLabel);

                var travelGrid = new Grid { ColumnSpacing = 0 };
                // Proportional stars: at a 400-unit width the left column gets 300 and the right
                // column gets 100, with no gap because ColumnSpacing is 0.
                travelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.75, GridUnitType.Star) });
                travelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
                travelGrid.Children.Add(travelLayout);
                travelGrid.Children.Add(cargoLayout);

                var contentLayout = new StackLayout();
                contentLayout.Children.Add(travelGrid);

                var innerFrame = new Frame
                {
                    Padding = new Thickness(5, 10, 5, 10),
                    CornerRadius = 15,
                    BorderColor = Color.Black,
                    IsClippedToBounds = true,
                    BackgroundColor = Color.White,
                    Content = contentLayout
                };

                var frameLayout = new StackLayout();
                frameLayout.Children.Add(innerFrame);

                // The outer frame's 1-unit padding lets its coloured background show around the
                // inner frame, and its bottom margin of 5 spaces consecutive cells apart.
                var outerFrame = new Frame
                {
                    Padding = new Thickness(1),
                    CornerRadius = 15,
                    BorderColor = TravelFrameColor,
                    IsClippedToBounds = true,
                    BackgroundColor = TravelFrameColor,
                    Margin = new Thickness(0, 0, 0, 5),
                    Content = frameLayout
                };

                return new ViewCell { View = outerFrame };
            });
        }

        /// <summary>
        /// Wraps a 35×35 bound icon in a layout that carries both the tap recognizer and the grid
        /// column, so the whole wrapper, not just the image, is the tap target.
        /// </summary>
        private static StackLayout CreateResourceIcon(int column, string sourcePath, EventHandler tapped)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;

            var icon = new ImageSvgView
            {
                HeightRequest = 35,
                WidthRequest = 35
            };
            icon.SetBinding(ImageSvgView.ImageResourceProperty, sourcePath);

            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Set on the wrapper because the wrapper, not the icon, is the child added to the
            // grid.
            Grid.SetColumn(layout, column);
            layout.GestureRecognizers.Add(tap);
            layout.Children.Add(icon);
            return layout;
        }

        /// <summary>
        /// Builds a small centred black label whose text is bound to the given item path.
        /// </summary>
        private static Label CreateDestinationLabel(string textPath)
        {
            var label = new Label
            {
                FontSize = 11,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }
    }
}
