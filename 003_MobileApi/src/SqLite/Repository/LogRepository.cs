/*
 * Stores log lines in the SQLite LogModel table and forwards each line as text to a static event.
 * Constructing a repository saves the path in the static DbPath shared by all instances, creates a
 * dbController for it and removes rows older than LogSavingDays. Every database access takes
 * dbController.DbLocker and opens a new connection for that single operation. GetLogList reads the
 * same retention window, and GetCsvLogFile turns it into UTF-8 CSV bytes. Semicolons inside text
 * fields are replaced with "||" so they cannot split CSV columns. Errors are caught inside each
 * method rather than thrown.
 */
using MobileApi.Comun.Models;
using MobileApi.SqLite.Tables;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace MobileApi.SqLite.Repository
{
	public class LogRepository
	{
		#region CONFIG

		/// <summary>
		/// Static, so the most recently constructed instance sets the path used by every instance.
		/// </summary>
		public static string DbPath;
		public const Comun.LogContext _context = Comun.LogContext.LogRepository;
		#endregion

		/// <summary>
		/// Retention in days. If today's UTC date is D, the cutoff is midnight of D minus 3, so
		/// between three and four days of lines are kept.
		/// </summary>
		public const int LogSavingDays = 3;
		public LogRepository(string dbPath)
		{
			DbPath = dbPath;
			new dbController(dbPath);
			// Pruning runs on every construction, including the short-lived instances other
			// repositories create to log an error.
			DeleteLog();
		}

		#region Eventos
		/// <summary>
		/// Receives the sender and the "Debug Log Line" text built by SendToLogHandler.
		/// </summary>
		public static EventHandler<string> LogEventHandler;
		#endregion

		#region SAVE
		public void SaveLog(Comun.LogContext context, Comun.LogType type, string description, Exception exception = null)
		{
			// Pre-initialised so the finally block always has an instance to forward, even if
			// building the real line throws.
			LogModel logLine = new LogModel();
			try
			{
				logLine = new LogModel()
				{
					Type = type,
					Context = context,
					Date = DateTime.UtcNow,
					Description = description,
					Exception = exception != null ? GetExceptionString(exception) : null
				};
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						conn.Insert(logLine);
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				LogModel logLineEx = new LogModel()
				{
					Type = Comun.LogType.Error,
					Context = _context,
					Date = DateTime.UtcNow,
					Description = "Error insertando log",
					Exception = ex != null ? GetExceptionString(ex) : null
				};
				// The failure line is only sent to the handler, not inserted, so a failing
				// database does not make SaveLog call itself.
				SendToLogHandler(logLineEx);
			}
			finally
			{
				// Runs whether or not the insert succeeded, so subscribers see every line,
				// including ones never stored.
				SendToLogHandler(logLine);
			}
		}
		/// <summary>
		/// Takes the exception as text. A null string is stored as empty here, while the Exception
		/// overload stores null.
		/// </summary>
		public void SaveLog(Comun.LogContext context, Comun.LogType type, string description, string exception)
		{
			LogModel logLine = new LogModel();
			try
			{
				logLine = new LogModel()
				{
					Type = type,
					Context = context,
					Date = DateTime.UtcNow,
					Description = description,
					Exception =  (exception ?? string.Empty).Replace(";", "||")
				};
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						conn.Insert(logLine);
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				LogModel logLineEx = new LogModel()
				{
					Type = Comun.LogType.Error,
					Context = _context,
					Date = DateTime.UtcNow,
					Description = "Error insertando log",
					Exception = ex != null ? GetExceptionString(ex) : null
				};
				SendToLogHandler(logLineEx);
			}
			finally
			{
				SendToLogHandler(logLine);
			}
		}
		#endregion

		#region AUX
		/// <summary>
		/// OBTENER INFORMACIÓN DE LA EXCEPCIÓN
		/// </summary>
		/// <param name="exception"></param>
		/// <returns></returns>
		private string GetExceptionString(Exception exception)
		{
			// Starts from the bare message and only adds location details when the trace has a
			// frame with a file name.
			string result = exception.Message;
			try
			{
				StackTrace st = new StackTrace(exception, true);
				// Takes the last frame of the exception's trace, the outermost method it passed
				// through. Without file info, the message is kept.
				var sf = st.GetFrame(st.FrameCount - 1);
				if (sf != null)
				{
					if ((sf.GetFileName() ?? string.Empty) != string.Empty)
					{
						result = string.Format("Error on Page: {0}, Method: {1}, Line: {2}, Exception: {3}", sf.GetFileName(), sf.GetMethod().Name, sf.GetFileLineNumber(), exception.Message);
					}
				}
			}
			catch (Exception)
			{
				result = exception.Message;
			}
			// Keeps the stored text CSV-safe, since GetCsvLogFile writes Exception without
			// escaping it again.
			return result.Replace(";","||");
		}

		/// <summary>
		/// INSERTAR COMO LOG LA INFORMACIÓN DEL DISPOSITIVO ACTUAL.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="logDeviceInfo"></param>
		/// <param name="systemVersion"></param>
		public void InsertDeviceInfoLogLine(Comun.LogContext context, SendLogDeviceInformation logDeviceInfo, string systemVersion)
		{
			try
			{
				// Any failure in here is swallowed, so requesting device info never throws to the
				// caller.
				var deviceInfo = new DeviceRepository(DbPath).GetDeviceInfo();
				if (deviceInfo != null)
				{
					SaveLog
					(context, Comun.LogType.Info
						, string.Format
						(
							"Log Request => DeviceId: {0}, AppVersion: {1}, Manufacturer: {2}, Model: {3}, Platform: {4}, Languaje: {5}, System Version: {6}, {7}"
							, deviceInfo.DeviceSN, Comun.CommonRepository.GetAppVersion(), deviceInfo.ManuFacturer, deviceInfo.Model, Comun.CommonRepository.GetDevicePlatform(), Comun.CommonRepository.GetLenguaje(), systemVersion, logDeviceInfo.ToString()
						)
					);
				}
				else
				{
					// With no stored device, placeholder info fills the manufacturer and model,
					// and the device id is left out of the text.
					deviceInfo = DeviceRepository.GetUnknownDeviceInfo();
					SaveLog
					(context, Comun.LogType.Info
						, string.Format
						(
							"Log Request => Device not Loged , AppVersion: {0}, Manufacturer: {1}, Model: {2}, Platform: {3}, Languaje: {4}, System Version: {5}, {6}"
							, Comun.CommonRepository.GetAppVersion(), deviceInfo.ManuFacturer, deviceInfo.Model, Comun.CommonRepository.GetDevicePlatform(), Comun.CommonRepository.GetLenguaje(), systemVersion, logDeviceInfo.ToString()
						)
					);
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region REMOVE

		/// <summary>
		/// Returns true only if at least one row was removed, so an empty table also gives false.
		/// </summary>
		public bool ClearLog()
		{
			bool result = false;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						result = conn.DeleteAll<LogModel>() > 0;
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				// The error is written to the same table that just failed to clear.
				SaveLog(Comun.LogContext.LogRepository, Comun.LogType.Error, "Error in ClearLog", ex);
			}
			return result;
		}

		private void DeleteLog()
		{
			try
			{
				// The cutoff is a UTC midnight, matching the UTC Date written by SaveLog.
				var DateNow = DateTime.UtcNow.Date;
				var DateToDelete = DateNow.AddDays(-LogSavingDays);
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						conn.Table<LogModel>().Delete(x => x.Date < DateToDelete);
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				SaveLog(Comun.LogContext.LogRepository, Comun.LogType.Error, "Error in DeleteLog", ex);
			}
		}
		#endregion

		#region GET

		/// <summary>
		/// Returns lines from the retention window, newest first. It uses the same cutoff as
		/// DeleteLog, so older rows are hidden even if pruning failed.
		/// </summary>
		public List<LogModel> GetLogList()
		{
			List<LogModel> result = new List<LogModel>();
			try
			{
				var DateNow = DateTime.UtcNow.Date;
				var DateToFilter = DateNow.AddDays(-LogSavingDays);
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						result = conn.Table<LogModel>().Where(x => x.Date >= DateToFilter).OrderByDescending(x => x.Date).ToList();
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = new List<LogModel>();
				// Logs the failure and returns an empty list, never null.
				SaveLog(Comun.LogContext.LogRepository, Comun.LogType.Error, "Error in GetLogList", ex);
			}
			return result;
		}

		/// <summary>
		/// Retorna un array de bytes con el contenido csv del log
		/// </summary>
		/// <returns></returns>
		public byte[] GetCsvLogFile()
		{
			byte[] logInByte = null;
			try
			{
				List<LogModel> logList = GetLogList();
				// Builds a header row plus one row per line. Description is escaped here, while
				// Exception was already escaped when it was saved.
				string[] csvLog = new string[] { "Date;Type;Context;Description;Exception" }.Concat(logList.Select(x => string.Format("{0};{1};{2};{3};{4}", x.Date.ToString("dd/MM/yyyy HH:mm:ss"), x.Type.ToString().ToUpper(), x.Context, (x.Description ?? string.Empty).Replace(";", "||"), x.Exception ?? string.Empty))).ToArray();
				// Rows are joined with CRLF, with no trailing line break.
				string file = string.Join("\r\n", csvLog);
				logInByte = Encoding.UTF8.GetBytes(file);
			}
			catch (Exception ex)
			{
				logInByte = null;
				// Constructing a new repository here also reruns DeleteLog.
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetCsvLogFile", ex);
			}
			return logInByte;
		}
		#endregion

		#region AUX
		/// <summary>
		/// Formats the line with semicolons. Unlike the CSV export, Description is not escaped
		/// here.
		/// </summary>
		private void SendToLogHandler(LogModel log)
		{
			try
			{
				// Any exception thrown by a subscriber is swallowed by the empty catch.
				string logInCsvFormat = string.Format("Debug Log Line: {0};{1};{2};{3};{4}", log.Date.ToString("dd/MM/yyyy HH:mm:ss"), log.Type.ToString().ToUpper(), log.Context, log.Description, log.Exception ?? string.Empty);
				if (LogEventHandler != null)
					LogEventHandler(this, logInCsvFormat);
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}
}
