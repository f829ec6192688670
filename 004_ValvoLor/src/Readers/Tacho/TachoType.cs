/*
 * Tacho generations G1, G2 and G2V2, valued 0, 1 and 2.
 */
namespace ValvoLor.Readers.Tacho
{
    public enum TachoType
    {
        G1,
        G2,
        G2V2,
    }
}
