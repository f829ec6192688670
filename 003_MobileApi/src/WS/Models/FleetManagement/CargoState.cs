namespace MobileApi.WS.Models.FleetManagement
{
    /// <summary>
    /// Estado de un TMSLOAD.
    /// </summary>
    public enum CargoState
    {
        /// <summary>
        /// Ninguno.
        /// </summary>
        None = 0,

        /// <summary>
        /// Cargado.
        /// </summary>
        Loaded = 1,

        /// <summary>
        /// Descargado.
        /// </summary>
        Unloaded = 2,
    }
}
