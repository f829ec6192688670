/*
 * Two tacho reader kinds; Digiblue is 0 and so is the default value.
 */
namespace ValvoLor.Readers.Tacho
{
    public enum TachoReaderType
    {
        Digiblue,
        BluetoothKey,
    }
}
