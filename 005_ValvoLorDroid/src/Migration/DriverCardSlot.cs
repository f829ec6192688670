namespace DriverCard.Enums
{
    /// <summary>
    /// Slot of a driver in the tachograph, as the account stores it (Driver1 is the driver's slot, DrivingType.Driver).
    /// </summary>
    public enum DriverCardSlot : byte
    {
        Driver1 = 0,
        Undefined = 255
    }
}
