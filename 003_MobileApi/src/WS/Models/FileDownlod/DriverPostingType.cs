/*
 * Driver posting document kinds; Unknown is 0, the default, and A1 is 4.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public enum DriverPostingType
    {
        Unknown,
        Contract,
        Salary,
        ManualForm,
        A1
    }
}
