/*
 * Builds the row template for a list on the cargo details page, where each row shows either a
 * header or a body, chosen by the bound item's flags. A bordered frame takes its background from
 * the item's Color. Inside it, a header label and a body grid are stacked, each shown or hidden by
 * its own binding. LoadDataTemplate must run before the template field is handed to any list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValvoLor.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MobileApi;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace ValvoLor.Pages.Fleet
{
    public partial class CargoDetailsPage : NorleliaView
    {
        /// <summary>
        /// Stays null until LoadDataTemplate assigns it, so a list given this field earlier gets no
        /// template.
        /// </summary>
        DataTemplate _TemlateList;

        void LoadDataTemplate()
        {
            // The lambda is a factory that runs for each cell created, so every row gets its own
            // views instead of sharing one set.
            _TemlateList = new DataTemplate(() =>
			{
                var _Stack = new StackLayout();

                var Badge = new Label
                {
                    TextColor = Color.Black,
                    MaxLines = 1,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Badge.SetBinding(Label.TextProperty, new Binding("Temperature"));
                // The header reuses the Temperature text and shows only when the item's IsHeader
                // is true.
                Badge.SetBinding(Label.IsVisibleProperty, new Binding("IsHeader"));

                var _Frame = new CustomFrame()
                {
                    Padding = 5,
                    HasShadow = false,
                    CornerRadius = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BorderColor = Color.Black
                };
                // Each row's background comes from the bound item's Color value.
                _Frame.SetBinding(Frame.BackgroundColorProperty, new Binding("Color"));


                var s_Icon = new ImageSvgView
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 25,
                    WidthRequest = 25
                };
                s_Icon.SetValue(Grid.ColumnProperty, 0);
                s_Icon.SetBinding(ImageSvgView.ImageResourceProperty, new Binding("TemperatureSource"));
                // The icon appears only when IsNotRefrigerated is true, leaving the temperature
                // text alone in the row.
                s_Icon.SetBinding(Grid.IsVisibleProperty, new Binding("IsNotRefrigerated"));

                var s_Label = new Label
                {
                    Margin = new Thickness(0, 0, 10, 0),
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    MinimumWidthRequest = 60
                };
                s_Label.SetValue(Grid.ColumnProperty, 1);
                s_Label.SetBinding(Label.TextProperty, new Binding("Temperature"));


                var _MinWidth = new Grid
                {
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    MinimumWidthRequest = 150,
                    HeightRequest = 30
                };
                // The star column 0 gives the icon the leftover width, while the auto column 1
                // sizes to the temperature label.
                _MinWidth.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                _MinWidth.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // With both IsHeader and IsBody false, the row shows only an empty bordered frame.
                _MinWidth.SetBinding(Grid.IsVisibleProperty, new Binding("IsBody"));
                _MinWidth.Children.Add(s_Icon);
                _MinWidth.Children.Add(s_Label);

                _Stack.Children.Add(Badge);
                _Stack.Children.Add(_MinWidth);
                _Frame.Content = _Stack;

                var _Layout = new StackLayout();
                _Layout.Children.Add(_Frame);

                return new ViewCell
                {
                    View = _Layout
                };
            });
		}
	}
}
