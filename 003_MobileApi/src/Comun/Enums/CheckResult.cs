/*
 * Three-way check answer: Yes is 0, No is 1 and NoOne is 2.
 */
namespace MobileApi.Comun.Enums
{
    public enum CheckResult
    {
        Yes,
        No,
        NoOne

    }
}
