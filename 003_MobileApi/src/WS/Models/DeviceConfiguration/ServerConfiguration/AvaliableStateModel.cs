/*
 * Holds one selectable state number with a color name and its hex color string.
 */
namespace MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration
{
    public class AvaliableStateModel
    {
        public int State { get; set; }
        public string Color { get; set; }
        public string ColorHex { get; set; }
        public AvaliableStateModel()
        {
        }
    }
}
