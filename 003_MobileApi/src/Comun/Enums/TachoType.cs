namespace MobileApi.Comun.Enums
{
    public enum TachoType
    {
        /// <summary>
        /// G1
        /// </summary>
        G1,
        /// <summary>
        /// G2 => Sin transferencia vehiculo
        /// </summary>
        G2,
        /// <summary>
        /// G2v2 => Con transferencia vehiculo (No admite descarga vehcilo)
        /// </summary>
        G2V2
    }
}
