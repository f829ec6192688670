using MobileApi.Comun.Enums;

namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// Page header (CustomPageHeader): a title with an optional picture before it.
    /// </summary>
    public class CustomHeaderBinding
    {
        public string HeaderText { get; set; }

        public LocalResources Source { get; set; }

        public bool HasPhoto { get; set; }

        public int FontSize => CommonRepository.IsTablet() ? 22 : 18;

        public CustomHeaderBinding(string headerText)
        {
            HeaderText = headerText;
            Source = LocalResources.nothing;
            HasPhoto = false;
        }

        public CustomHeaderBinding(string headerText, LocalResources source)
        {
            HeaderText = headerText;
            Source = source;
            HasPhoto = true;
        }
    }
}
