/*
 * Six file extension values; ToString gives the upper-case member name, such as "DDD".
 */
namespace ValvoLor.Readers
{
    public enum FileExtension
    {
        DDD,
        TGD,
        C1C,
        C1B,
        V1B,
        V1C
    }
}
