namespace MobileApi.WS.Models.FleetManagement
{
    /// <summary>
    /// Estado de carga del viaje
    /// </summary>
    public enum LoadState
    {
        /// <summary>
        /// Ninguno.
        /// </summary>
        Nothing = 0,
        /// <summary>
        /// Cargado.
        /// </summary>
        Loaded = 1,
        /// <summary>
        /// Entregado.
        /// </summary>
        Delivered = 2
    }
}
