/*
 * Origin of a driver file; Card is 0 and so is the default value.
 */
namespace ValvoLor.Readers.Tacho
{
    public enum DriverFileOriginEnum
    {
        Card,
        TRTP06,
    }
}
