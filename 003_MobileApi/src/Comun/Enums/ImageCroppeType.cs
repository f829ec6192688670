/*
 * Two image modes: CropImage (0) and ShowImage (1).
 */
namespace MobileApi.Comun.Enums
{
    public enum ImageCroppeType
    {
        CropImage,
        ShowImage
    }
}
