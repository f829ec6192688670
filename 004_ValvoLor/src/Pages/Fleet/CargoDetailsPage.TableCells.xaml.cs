/*
 * Builds the Xamarin.Forms cells for the cargo table, each a square, black-bordered frame inside a
 * StackLayout that a ViewCell displays. The frame's background and its content take their values
 * by binding from the row's BindingContext. Text cells show one bound property in a single-line
 * label. The dangerous-goods cell stacks a header label above an SVG icon, and separate flags
 * control whether each is visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValvoLor.Helpers;

namespace ValvoLor.Pages.Fleet
{
    public partial class CargoDetailsPage : NorleliaView
    {
        // Cell showing the volume of a cargo row.
        private static ViewCell CreateVolumeCell()
        {
            // "Volume" is a binding path, so the label shows that property of the row object, not
            // this word.
            return CreateTextCell("Volume");
        }

        // Cell showing the units of a cargo row.
        private static ViewCell CreateUnitsCell()
        {
            return CreateTextCell("Units");
        }

        // Cell showing either the dangerous-goods header or its label icon.
        private static ViewCell CreateAdrCell()
        {
            var header = new Label
            {
                MaxLines = 1,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            header.SetBinding(Label.TextProperty, "AdrHeader");
            // IsHeader and IsBody are bound independently, so the row data decides whether the
            // header, the icon, both or neither appear.
            header.SetBinding(VisualElement.IsVisibleProperty, "IsHeader");

            var icon = new ImageSvgView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 25d,
                WidthRequest = 25d,
                Margin = new Thickness(20d, 0d, 20d, 0d),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The icon's resource comes from the row's AdrSource, so each body row can show a
            // different label symbol.
            icon.SetBinding(ImageSvgView.ImageResourceProperty, "AdrSource");
            icon.SetBinding(VisualElement.IsVisibleProperty, "IsBody");
            Grid.SetColumn(icon, 0);
            Grid.SetRow(icon, 1);

            var content = new StackLayout();
            content.Children.Add(header);
            content.Children.Add(icon);

            var frame = CreateCellFrame();
            frame.Content = content;

            var layout = new StackLayout();
            layout.Children.Add(frame);
            return new ViewCell { View = layout };
        }

        /// <summary>
        /// The path argument is resolved against each row's BindingContext at runtime, and MaxLines
        /// = 1 keeps long values to one line.
        /// </summary>
        private static ViewCell CreateTextCell(string path)
        {
            var label = new Label
            {
                MaxLines = 1,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            label.SetBinding(Label.TextProperty, path);

            var frame = CreateCellFrame();
            frame.Content = label;

            var layout = new StackLayout();
            layout.Children.Add(frame);
            return new ViewCell { View = layout };
        }

        /// <summary>
        /// Returns a styled frame with no content, so each caller must assign Content before use.
        /// </summary>
        private static CustomFrame CreateCellFrame()
        {
            var frame = new CustomFrame
            {
                Padding = new Thickness(5d),
                BorderColor = Color.Black,
                HasShadow = false,
                CornerRadius = 0f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The background binds to the row's Color, which gives every cell in a row the same
            // fill.
            frame.SetBinding(VisualElement.BackgroundColorProperty, "Color");
            return frame;
        }
    }
}
