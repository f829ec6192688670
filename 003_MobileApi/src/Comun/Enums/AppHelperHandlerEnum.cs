namespace MobileApi.Comun.Enums
{
    public enum AppHelperHandlerEnum
    {
        /// <summary>
        /// Se ejectura al realizar un tap a la notficación
        /// </summary>
        NotificationTapped,
        /// <summary>
        /// Se ejectura al haber un cambio en la memoria de settings en el apphelper
        /// </summary>
        StateChanged,
        /// <summary>
        /// Se ejectura al haber un cambio de estado de TK Comunication Service
        /// </summary>
        DriverCardDisconnected,
        /// <summary>
        /// Se ejectura al haber un cambio de estado de TK Comunication Service
        /// </summary>
        GpsSettingsChanged,
        /// <summary>
        /// Token invalidado
        /// </summary>
        TokenInvalidated,
        /// <summary>
        /// Cambio de estado en la tarjeta insertada
        /// </summary>
        DriverSlotChanged,
        /// <summary>
        /// Nueva información de conductor cargada desde el servidor
        /// </summary>
        DriverInfoChanged,

        GpsEnabledChanged,

        DriverSlotChangedOnlyNotify,

        MainMenuButtonsChanged,

        ShowNotificationOnMaster,

        NoDetachedMode,

        CardNotValid
    }
}
