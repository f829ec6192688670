/*
 * State of a reader permission; Granted is 0, so an unset value reads as Granted, not NotAsked.
 */
namespace ValvoLor.Readers.Card
{
    public enum AndroidReaderPermissionState
    {
        Granted,
        Denied,
        NotAsked,
    }
}
