namespace MobileApi.WS.Enums
{
    public enum OrigenLocation
    {
        GPS = 0, //  GPS location
        GSM = 1, //  GSM location
        Fake1 = 2, //  Test built-in 1
        Fake2 = 3, //  Test built-in 2
        Mock = 4, //  Test mock location
        RestartLocation = 5, //  Ultimo GPS recibido con fecha configurada en el teléfono antes del seteo de la misma en el arranque 
        ForceClose = 6, //  Ultimo GPS recibido con la fecha configurada en el teléfono antes de la detección de un force close
        CheckDateManipulation = 7, //  Ultimo GPS recibido con la fecha configurada en el teléfono antes de la detección de un cambio en la configuración de la misma
        PtCompanyChange = 8, //  Ultimo GPS recibido con la fecha configurada en el teléfono antes de la detección del cambio de PT de la empresa
        OnlyInUse = 22, //  Ultimo GPS recibido con los permisos de ubicación -> While in use
        AppNoLocationPermission = 23, //  Ultimo GPS recibido con los permisos de ubicación -> No location shared
        PasiveProvider = 99, //  Pasive Provider
        MOBILE = 100, //  Sin posición: el móvil envía el fichero sin ubicación
    }
}
