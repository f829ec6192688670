/*
 * A posted-driver country button: the country's flag as picture, an icon telling whether the documents are the
 * driver's or the vehicle's, and the COVID icon for the COVID documents.
 */
using MobileApi.Comun.Enums;

namespace MobileApi.Comun.BindingModels
{
    public class CustomButtonForPostedDriverBinding : CustomButtonWithPictureBinding
    {
        public LocalResources CertificateTypeSource { get; set; }

        public bool IsCovid { get; set; }

        public LocalResources CovidSource => LocalResources.covid;

        public CustomButtonForPostedDriverBinding(string text, LocalResources flag, bool visible, bool enabled, bool isDriverDocument = true, bool isCovid = false)
            : base(text, flag, visible, enabled)
        {
            CertificateTypeSource = isDriverDocument ? LocalResources.driver_blue : LocalResources.vehicle_blue;
            IsCovid = isCovid;
        }
    }
}
