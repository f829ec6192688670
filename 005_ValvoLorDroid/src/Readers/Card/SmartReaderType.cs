namespace ValvoLor.Droid.Readers.Card
{
    /// <summary>
    /// The card reader library in use: Clasic (com.ralnono.smartcard Reader) or Galvaro (SCard with SCardWraper).
    /// </summary>
    public enum SmartReaderType
    {
        Clasic,
        Galvaro
    }
}
