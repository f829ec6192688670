/*
 * Display item with main text, a subheader and an associated value string.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class BaseListItem
    {
        public string Text { get; set; }
        public string SubHeader { get; set; }
        public string Value { get; set; }
    }
}
