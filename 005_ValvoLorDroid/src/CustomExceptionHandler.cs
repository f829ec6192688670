/*
 * Records crashes to the local log database and uploads the log as a CSV file. The Java thread
 * callback logs any inner exception, then passes the throwable's text to the static string
 * overload. That overload writes a device-info line and a fatal entry, exports the log, and sends
 * it when the export returns data. Failures in either path are caught and saved as error entries,
 * so the handler itself does not rethrow.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using MobileApi.WS;
using MobileApi.WS.Enums;
using MobileApi.WS.Models.FileDownlod;
using System;
using ValvoLor.Droid.Services;

namespace ValvoLor.Droid
{
    public class CustomExceptionHandler : Java.Lang.Object, Java.Lang.Thread.IUncaughtExceptionHandler
    {
        /// <summary>
        /// Builds a new path service on every read, so each repository created below asks for the
        /// database path afresh.
        /// </summary>
        private static string DbPath => new DBPathService().GetDataBasePath();

        public static void UncaughtException(String exception)
        {
            try
            {
                new LogRepository(DbPath).InsertDeviceInfoLogLine(LogContext.Login,  new SharedActionsService().GetLogDeviceInfo(), new SharedActionsService().GetSystemVersion(true));
             

                new LogRepository(DbPath).SaveLog(AppHelper.LastContext, LogType.Fatal, "Unhandeled Exception with application Crash", exception);

                byte[] csvbyte = new LogRepository(DbPath).GetCsvLogFile();

                // Upload happens only when the export returned bytes; a null export leaves the
                // fatal entry stored locally without sending anything.
                if (csvbyte != null)
                {
                    FileWithName file = new FileWithName(csvbyte, "log");
                    var model = new DocumentFileModel() { FileName = "log", Type = DevicePictureTypeEnum.ImageCamera, Latitude = 0, Longitude = 0, AppVersion = CommonRepository.GetAppVersion(), DeviceID= new CommonRepository(DbPath).GetSerialNumber(), Origin="", Comment=""};
                    new MobileApi.WS.MobileApi(DbPath).SendLogCSV(model, file);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(LogContext.Login, LogType.Error, "Error in CustomExceptionHandler", e);
            }

        }

        public void UncaughtException(Java.Lang.Thread t, Java.Lang.Throwable e)
        {
            try
            {
                // Java.Lang.Throwable derives from System.Exception, so this assignment gives
                // access to InnerException without a conversion call.
                System.Exception exception = e;

                Exception inner = exception.InnerException;
                if (inner != null)
                {
                    new LogRepository(DbPath).SaveLog(AppHelper.LastContext, LogType.Fatal, "Crash exception trace", inner);
                }

                UncaughtException(e.ToString());

            }
            catch (System.Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.Login, LogType.Error, "Error in CustomExceptionHandler", ex);
            }

        }

    }


}
