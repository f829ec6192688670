namespace MobileApi.Comun.Enums
{
    /// <summary>
    ///     Types of vehicle identifiers.
    /// </summary>
    public enum IdentifierType
    {
        /// <summary>
        ///     Driver (Smartcard) - 3821/2006.
        /// </summary>
        CONDUCTOR_Tarjeta_3821,

        /// <summary>
        ///     Complete vehicle (digital tachograph) - 3821/2006.
        /// </summary>
        COMPLETO_Tacografo_3821,

        /// <summary>
        ///     Tractor unit (digital tachograph) - 3821/2006.
        /// </summary>
        TRACTORA_Tacografo_3821,

        /// <summary>
        ///     Semi-trailer.
        /// </summary>
        SEMIREMOLQUE,

        /// <summary>
        ///     Tractor unit (analogue tachograph) - 3821/2006.
        /// </summary>
        TRACTOR_Sin_tacografo_3821,

        /// <summary>
        ///     Complete vehicle (analogue tachograph) - 3821/2006.
        /// </summary>
        COMPLETO_Sin_tacografo_3821,

        /// <summary>
        ///     Various.
        /// </summary>
        VARIOS,

        /// <summary>
        ///     Car.
        /// </summary>
        TURISMO,

        /// <summary>
        ///     Van or mini-truck.
        /// </summary>
        FURGONETA_O_MINI_CAMION,

        /// <summary>
        ///     Drive.
        /// </summary>
        CONDUCTOR_Tarjeta_NO_3821,

        /// <summary>
        ///     Bus (digital tachograph) - 3821/2006.
        /// </summary>
        AUTOBUS_Tacografo_3821,

        /// <summary>
        ///     Bus (analogue tachograph) - 3821/2006.
        /// </summary>
        AUTOBUS_Sin_tacografo_3821,
        VehiculoFBA
    }
}
