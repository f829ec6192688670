/*
 * Three outcomes of sending a driver file; SendToWS is 0 and so is the default value.
 */
using MobileApi.WS.Models;
using Newtonsoft.Json;
using SQLite;

namespace ValvoLor.Readers.Card
{
    public enum DriverFileSendingResult
    {
        SendToWS, SaveOnPending, Error
    }
}
