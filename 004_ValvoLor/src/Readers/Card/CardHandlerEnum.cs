/*
 * Two card handler event kinds; ProgressChanged is 0 and so is the default value.
 */
namespace ValvoLor.Readers.Card
{
    public enum CardHandlerEnum
    {
        ProgressChanged,
        CardDiconnected,
    }

}
