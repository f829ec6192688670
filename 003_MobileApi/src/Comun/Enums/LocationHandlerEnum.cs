namespace MobileApi.Comun.Enums
{
    public enum LocationHandlerEnum
    {
        /// <summary>
        /// Se ejectura cuando se ha habilitado el gps
        /// </summary>
        ProviderEnabled,
        /// <summary>
        /// Se ejectura cuando se ha deshabilitado el gps
        /// </summary>
        ProviderDisabled,
        /// <summary>
        /// Se ejecutará cuando haya una Nueva ubicacion
        /// </summary>
        LocationRecived,
        /// <summary>
        /// Enviar ubicación al servidor
        /// </summary>
        SendLocation,
        // Enviar ubición falsa
        FakeLooperSendLocation,
        // Se ejectura cuando se ha configurado una variable en el apphelper y requiere que se actualize la tarea;
        RefreshRecivers,
        PermissionsStatusChanged,
        // Se ejectura cuando se ha habilitado el gps
        LocationEnabledChanged,
        RegionEntered,
        RegionLeaved,
        CountryChanged,
        // Reinicia el envío de ubicaciones falsas
        StartWithFakeLocation,
        // Ubicación recibida para enviar (arranque, cierre forzado)
        GotLocationFromSms,
        // Actualiza el país de la configuración inicial
        ActualizarPaisConfiguracionInicial
    }
}
