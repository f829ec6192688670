using MobileApi.WS.Models.FileDownlod;

namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// One detail line of a posted-driver document: text, value and an optional sub header.
    /// </summary>
    public class PostedDriverDetailsItemRepeater
    {
        public string Text { get; set; }

        public string Value { get; set; }

        public string SubHeader { get; set; }

        public bool SubHeaderVisible => !string.IsNullOrEmpty(SubHeader);

        public PostedDriverDetailsItemRepeater(BaseListItem item)
        {
            Text = item.Text;
            Value = item.Value;
            SubHeader = item.SubHeader;
        }
    }
}
