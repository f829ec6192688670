namespace MobileApi.WS.Models.Chat
{
    /// <summary>
    /// Indica quien origina el mensaje
    /// Lo uso para colorear
    /// </summary>
    public enum MessageSource
    {
        // Desde el movil
        MobileDevice,
        // Desde la página web
        Web
    }
}
