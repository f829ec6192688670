// Cambios respecto WP - Android
// * Quitados caso 6 y el caso extra needtorellaps que ya lo teniamos en 5 amplitude
// * Añadido el caso 9 de rellaps necesario


namespace MobileApi.WS.Models.DriverScheduleData
{
    public enum CaseTypes
    {
        Invalid,
        CASO1,
        CASO2,
        CASO3,
        CASO4,
        //  Amplitude
        CASO5_Amplitude,
        CASO5,
        CASO7,
        CASO8,
        CASO9,
        CASO10,
        CASO11,
        CASO12,
        CASO13,
        CASO14,
        CASO15
    }
}
