/*
 * Location payload from LocationModel with an added free-text Description.
 */
namespace MobileApi.WS.Models
{
    public class AddPOIModel: LocationModel
    {
        public string Description { get; set; }
    }
}
