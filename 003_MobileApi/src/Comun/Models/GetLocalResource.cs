/*
 * Builds an image file name from a LocalResources value: ToString gives the enum member's name
 * followed by ".png".
 */
using MobileApi.Comun.Enums;

namespace MobileApi.Comun.Models
{
    public class GetLocalResource
    {
        LocalResources Resource { set; get; }

        public GetLocalResource(LocalResources resource)
        {
            Resource = resource;
        }

        public override string ToString()
        {
            return $"{Resource}.png";
        }
    }
}
