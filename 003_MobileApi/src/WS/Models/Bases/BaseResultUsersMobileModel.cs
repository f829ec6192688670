/*
 * Adds one integer property, UsersMobile, to the fields inherited from the base result model.
 */
namespace MobileApi.WS.Models.Bases
{
    public class BaseResultUsersMobileModel : BaseResultModel
    {
        public int UsersMobile { get; set; }
    }
}
