namespace MobileApi.WS.Enums
{
    public enum DevicePictureType
    {
        /// <summary>
        /// Others.
        /// </summary>
        Others,

        /// <summary>
        /// CMR.
        /// </summary>
        CMR
    }


    public enum DevicePictureTypeEnum
    {
        /// <summary>
        /// Others.
        /// </summary>
        Others,

        /// <summary>
        /// CMR.
        /// </summary>
        CMR,

        /// <summary>
        /// Picture taken with the camera (the crash log upload is sent under it).
        /// </summary>
        ImageCamera
    }
}
