/*
 * Lists clandestine check stages, and lock kinds as a Flags enum of powers of two that combine, so
 * Seal | Lock is 3.
 */
using System;

namespace MobileApi.Comun.Enums
{
    public enum ClandestineCheckEnum
    {
        Afterloading,
        StopNo,
        FinalCheck
    }

    [Flags]
    public enum ClandestinesLockType
    {
        None = 0,
        Seal = 1,
        Lock = 2,
        Other = 4,
    }
}
