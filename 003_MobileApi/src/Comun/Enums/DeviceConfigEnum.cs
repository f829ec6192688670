/*
 * Ten device configuration keys, implicitly numbered 0 through 9 in the order declared.
 */
using System;

namespace MobileApi.Comun.Enums
{
    public enum DeviceConfigEnum
    {
        SerialNumber,
        Model,
        Version,
        NickName,
        DriverIdentificador,
        LastGpsDate,
        LastGsmDate,
        NorleliaInfo,
        CompanyInfo,
        DriverInfo
    }
}
