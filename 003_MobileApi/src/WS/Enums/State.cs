namespace MobileApi.WS.Enums
{
    public enum State
    {
        /// <summary>
        ///     Journey start.
        /// </summary>
        JourneyStart,

        /// <summary>
        ///     Journey end.
        /// </summary>
        JourneyEnd,

        /// <summary>
        ///     Loading.
        /// </summary>
        Loading,

        /// <summary>
        ///     Disposition.
        /// </summary>
        Disposition,

        /// <summary>
        ///     Unloading.
        /// </summary>
        Unloading,

        /// <summary>
        ///     Driving.
        /// </summary>
        Driving,

        /// <summary>
        ///     Mechanical assistance.
        /// </summary>
        MechanicalAssistance,

        /// <summary>
        ///     Administrative control.
        /// </summary>
        AdministrativeControl,

        /// <summary>
        ///     Free1.
        /// </summary>
        Free_1,

        /// <summary>
        ///     Free2.
        /// </summary>
        Free_2,

        /// <summary>
        ///     Lunch/dinner break.
        /// </summary>
        LunchDinnerBreak
    }
}
