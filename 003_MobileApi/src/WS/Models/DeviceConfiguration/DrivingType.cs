namespace MobileApi.WS.Models.DeviceConfiguration
{
    /* *
     * Guardamos la configuración en el avalilable drivers en un byte segun este enum y pasamos a configuración
     * que tecnicamente quiere decir la posición del driver que estamos mostrando en el driver selection 
     * */
    public enum DrivingType : byte
    {
        /// <summary>
        /// Driver information page.
        /// </summary>
        Driver,

        /// <summary>
        /// CoDriver information page.
        /// </summary>
        CoDriver,

        SoloDriving
    }
}
