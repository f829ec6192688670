/*
 * Holds the logged-in account as one row of the LogedAccount table, with the assigned driver,
 * vehicle, trailer and team driver stored as flat columns. SetLoggedAccount replaces that row at
 * login, SaveConfiguration and the Update methods change it in place, and the Get methods read it
 * and convert it through LogedAccountClass into models. Every access locks dbController.DbLocker,
 * opens a new connection and reads only the first row. Errors are written through a new
 * LogRepository: reads then return null or a fresh empty model, and writes return false. Update
 * methods return false without a row, so a login must be stored first.
 */
using MobileApi.SqLite.Tables;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration;
using SQLite;
using System;
using System.Linq;

namespace MobileApi.SqLite.Repository
{
	public class LogedAccountRepository
	{

		/// <summary>
		/// Static and shared by every instance. It is also the path handed to LogRepository when an
		/// error is logged.
		/// </summary>
		public static string DbPath;
		#region LOG
		public const Comun.LogContext _context = Comun.LogContext.LogedAccountRepository;
		public LogedAccountRepository(string dbPath)
		{
			DbPath = dbPath;
			new dbController(dbPath);
		}
		#endregion

		

		#region GET

		/// <summary>
		/// RECUPERAMOS LOS DATOS DE LA CUENTA SI EXISTE
		/// </summary>
		/// <returns></returns>
		public LogedAccountClass GetLoggedAccount()
		{
			// Null when the table is empty or the read fails.
			LogedAccountClass result = null;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						// Only the first row is read. SetLoggedAccount deletes before it inserts,
						// which keeps the table at one row.
						var loggedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (loggedAccount != null)
						{
							result = new LogedAccountClass(loggedAccount);
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = null;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetLoggedAccount", ex);
			}
			return result;
		}

		/// <summary>
		/// COMPROBAMOS SI LA EMPRESA QUE USA LA APP ES PORTUGUESA O NO
		/// </summary>
		/// <returns></returns>
		public bool IsPortugalCompany()
		{
			var loginData = GetLoggedAccount();
			// Case-insensitive comparison with "pt". A missing account or a null country gives
			// false.
			return loginData != null && (loginData.ClientCountry ?? string.Empty).ToLower() == "pt";
		}

		/// <summary>
		/// RECUPERAMOS LOS DATOS DE LA CUENTA SI EXISTE COMO ENTIDAD DE LA DB
		/// </summary>
		/// <returns></returns>
		public LogedAccount GetLoggedAccountDataBase()
		{
			// Same lookup as GetLoggedAccount, but returns the stored entity without converting
			// it.
			LogedAccount result = null;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var loggedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (loggedAccount != null)
						{
							result = loggedAccount;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = null;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetLoggedAccountDataBase", ex);
			}
			return result;
		}
		#endregion

		#region CHECK
		/// <summary>
		/// COMPRUEBA SI EL DISPOSITIVO ESTA LOGADO (SI LA TABLA CONTIENE UN USUARIO ES QUE ESTA LOGADO)
		/// </summary>
		/// <returns></returns>
		public bool DeviceIsLoged()
		{
			// Logged in means a non-empty token plus at least one known driver or vehicle. For
			// example, with a token, an unknown driver and a null vehicle, the result is false.
			var logedAccount = GetLoggedAccount();
			if (logedAccount != null)
			{
				if ((logedAccount.Token ?? string.Empty).Length > 0)
				{
					return (logedAccount.AsignedDriver != null && !logedAccount.AsignedDriver.IsUnknown) || (logedAccount.AsignedVehicle != null && !logedAccount.AsignedVehicle.IsUnknown);
				}
			}
			return false;
		}

		/// <summary>
		/// COMPRUEBA SI PODEMOS RELOGARNOS
		/// </summary>
		/// <returns></returns>
		public bool CanTryLogin()
		{
			// Unlike DeviceIsLoged, the token is not checked. User, password and client must each
			// differ from the empty string, and the same known driver-or-vehicle rule applies.
			var logedAccount = GetLoggedAccount();
			return (logedAccount != null
				&& logedAccount.User != string.Empty
				&& logedAccount.Password != string.Empty
				&& logedAccount.Client != string.Empty
				&& ((logedAccount.AsignedDriver != null && !logedAccount.AsignedDriver.IsUnknown) || (logedAccount.AsignedVehicle != null && !logedAccount.AsignedVehicle.IsUnknown)));
		}
		#endregion

		#region UPDATE
		/// <summary>
		/// ACTUALIZAMOS/INSERTAMOS LOS DATOS DE LA CUENTA LOGADA
		/// </summary>
		/// <param name="loginResult"></param>
		/// <param name="customer"></param>
		/// <param name="user"></param>
		/// <param name="passWord"></param>
		/// <returns></returns>
		public bool SetLoggedAccount(LoginResultModel loginResult, string customer, string user, string passWord)
		{
			// Replaces any existing account with the login result and the credentials passed in.
			bool result = false;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						// Deleting first keeps the single-row rule. It also drops the previous
						// driver, vehicle and trailer columns, which stay empty until
						// SaveConfiguration or the Update methods fill them.
						conn.DeleteAll<LogedAccount>();

						LogedAccount session = new LogedAccount()
						{
							User = user,
							Password = passWord,
							Client = customer,
							Token = loginResult.Token,
							CompanyName = loginResult.CompanyName,
							Numcli = loginResult.Numcli,
							UserId = loginResult.UserId,
							DeviceAlias = loginResult.Alias,
							ClientCountry = loginResult.CompanyCountry,
							PtCompanyInfo = loginResult.PtCompanyInfo,
							PtNorleliaInfo = loginResult.PtNorleliaInfo
						};
						result = conn.Insert(session) >= 0;

						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in SetLoggedAccount", ex);
			}
			return result;
		}

		/// <summary>
		/// ACTUALIZAMOS LA CONFIGURACIÓN CON LOS OBJETOS RECUPERADOS DEL WS DE CONFIGURACIÓN
		/// </summary>
		/// <param name="DeviceConfig"></param>
		/// <returns></returns>
		public bool SaveConfiguration(DeviceConfigModel DeviceConfig)
		{
			// Copies a full device configuration onto the stored row. Returns false, without
			// logging, when no account row exists.
			bool result = false;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();

						if (selectedAccount != null)
						{
							// Trailer, Vehicle, Driver and TeamDriver are dereferenced directly.
							// If any of them is null, the exception is caught, logged and false is
							// returned.
							selectedAccount.AsignedTrailerID = DeviceConfig.Trailer.ID;
							selectedAccount.AsignedTrailerLabel = DeviceConfig.Trailer.Label;
							selectedAccount.AsignedVehicleCanHaveTrailer = DeviceConfig.Vehicle.CanHaveTrailer;
							selectedAccount.AsignedVehicleID = DeviceConfig.Vehicle.ID;
							selectedAccount.AsignedVehicleIsUnknown = DeviceConfig.Vehicle.IsUnknown;
							selectedAccount.AsignedVehicleLabel = DeviceConfig.Vehicle.Label;
							selectedAccount.AsignedVehicleType = DeviceConfig.Vehicle.VehicleType;
							selectedAccount.AssignedDriverID = DeviceConfig.Driver.ID;
							selectedAccount.AssignedDriverIdIdentificador = DeviceConfig.Driver.Identifier;
							selectedAccount.AssignedDriverIdentificadorFormated = DeviceConfig.Driver.IdentifierFormatted;
							selectedAccount.AssignedDriverIsUnknown = DeviceConfig.Driver.IsUnknown;
							selectedAccount.AssignedDriverName = DeviceConfig.Driver.Name;
							selectedAccount.AssignedDriverHasCardVerification = DeviceConfig.Driver.HasCardVerification;
							selectedAccount.AssignedDriverHasPassword = DeviceConfig.Driver.HasPassword;
							selectedAccount.AssignedDriverPassword = DeviceConfig.Driver.Password;
							// Slot values are narrowed to byte to match the column type.
							selectedAccount.AssignedDriverSlot = (byte)DeviceConfig.Driver.Slot;
							selectedAccount.AssignedDriverClandestinosUnregisterDate = DeviceConfig.Driver.ClandestinosUnregisterDate;
							// Without Portugal info, these fields are reset to DateTime.MinValue
							// and empty strings, so values from a previous driver do not remain.
							if (DeviceConfig.Driver.PortugalInfo != null)
							{
								selectedAccount.AsignedDriverBirthDate = DeviceConfig.Driver.PortugalInfo.BirthDate;
								selectedAccount.AsignedDriverProfessionalCategory = DeviceConfig.Driver.PortugalInfo.ProfessionalCategory;
								selectedAccount.AsignedDriverWorkStartDate = DeviceConfig.Driver.PortugalInfo.WorkStartDate;
								selectedAccount.AsignedDriverAdress = DeviceConfig.Driver.PortugalInfo.Adress;
								selectedAccount.AsignedDriverEmail = DeviceConfig.Driver.PortugalInfo.Email;
							}
							else
							{
								selectedAccount.AsignedDriverBirthDate = DateTime.MinValue;
								selectedAccount.AsignedDriverProfessionalCategory = string.Empty;
								selectedAccount.AsignedDriverWorkStartDate = DateTime.MinValue;
								selectedAccount.AsignedDriverAdress = string.Empty;
								selectedAccount.AsignedDriverEmail = string.Empty;
							}
							// No card is stored as id -1 and an empty number.
							selectedAccount.DriverCardCardID = DeviceConfig.Driver.Card == null ? -1 : DeviceConfig.Driver.Card.CardID;
							selectedAccount.DriverCardCardNumber = DeviceConfig.Driver.Card == null ? string.Empty : DeviceConfig.Driver.Card.CardNumber;
							selectedAccount.AsignedTeamDriverID = DeviceConfig.TeamDriver.ID;
							selectedAccount.AsignedTeamDriverIdentifier = DeviceConfig.TeamDriver.Identifier;
							selectedAccount.AsignedTeamDriverName = DeviceConfig.TeamDriver.Name;
							selectedAccount.AsignedTeamDriverSlot = (byte)DeviceConfig.TeamDriver.Slot;
							conn.Update(selectedAccount);
							result = true;
							conn.Close();
						}
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in SaveConfiguration", ex);
			}
			return result;
		}
		#endregion

		#region CLEAR
		/// <summary>
		/// Limpiamos la cuenta actual (para desloguearnos)
		/// </summary>
		/// <returns></returns>
		public bool ClearLoggedAccount()
		{
			// Logs out by emptying the table. Returns true even when there was no row, and
			// afterwards DeviceIsLoged and CanTryLogin both return false.
			bool result = false;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						conn.DeleteAll<LogedAccount>();
						result = true;
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetLocationInfo", ex);
			}
			return result;
		}
		#endregion
		#region UPDATE_DRIVER
		/// <summary>
		/// Actualizamos los datos del conductor en la base de datos.
		/// </summary>
		/// <param name="driverModel">Datos del conductor</param>
		/// <returns>Retorna si se ha actualizado o no</returns>
		public bool UpdateDriver(DriverModel driverModel)
		{
			// Overwrites only the driver's identity, card and password columns. Portugal fields,
			// ClandestinosUnregisterDate and the team driver keep their previous values.
			bool result = false;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (selectedAccount != null)
						{
							selectedAccount.AssignedDriverID = driverModel.ID;
							selectedAccount.AssignedDriverIdIdentificador = driverModel.Identifier;
							selectedAccount.AssignedDriverIdentificadorFormated = driverModel.IdentifierFormatted;
							selectedAccount.AssignedDriverName = driverModel.Name;
							selectedAccount.AssignedDriverIsUnknown = driverModel.IsUnknown;
							selectedAccount.DriverCardCardID = driverModel.Card == null ? -1 : driverModel.Card.CardID;
							selectedAccount.DriverCardCardNumber = driverModel.Card == null ? string.Empty : driverModel.Card.CardNumber;
							selectedAccount.AssignedDriverPassword = driverModel.Password;
							selectedAccount.AssignedDriverHasPassword = driverModel.HasPassword;
							selectedAccount.AssignedDriverHasCardVerification = driverModel.HasCardVerification;
							// The slot is always set to 2, whatever driverModel holds.
							selectedAccount.AssignedDriverSlot = 2;
							conn.Update(selectedAccount);
							result = true;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in ClearLoggedAccount", ex);
			}
			return result;
		}
		#endregion
		#region GET_DRIVER
		/// <summary>
		/// Obtenemos el conductor actual.
		/// </summary>
		/// <returns>El model del conductor.</returns>
		public SelectedDriverModel GetDriver()
		{
			// Returns a new SelectedDriverModel when no account row exists or the read fails.
			SelectedDriverModel result = new SelectedDriverModel();
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (selectedAccount != null)
						{
							result = new LogedAccountClass(selectedAccount).AsignedDriver;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetDriver", ex);
				return new SelectedDriverModel();
			}
			return result;
		}
		#endregion

		#region CHECKS
		/// <summary>
		/// Obtenemos si el driver actual si pertenece a un equipo.
		/// </summary>
		/// <returns>True si el driver actual es el conductor del vehículo o false si no lo es.</returns>
		public bool IsDriverInTeam()
		{
			// True only for a known driver whose slot equals DrivingType.Driver. Any exception,
			// including one while reading the result, gives false and is logged.
			bool result = false;
			try
			{
				var driver = GetDriver();
				result = !driver.IsUnknown && driver.Slot == DrivingType.Driver;
			}
			catch (Exception ex)
			{
				result = false;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetDriver", ex);
			}
			return result;
		}
		#endregion
		#region UPDATE_VEHICLE
		/// <summary>
		/// Actualizamos los datos del vehículo en la base de datos.
		/// </summary>
		/// <param name="vehicleModel"></param>
		/// <returns></returns>
		public bool UpdateVehicle(VehicleModel vehicleModel)
		{
			// Changes only the vehicle columns. The trailer assignment is kept even if the new
			// vehicle cannot have one.
			bool result = false;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (selectedAccount != null)
						{
							selectedAccount.AsignedVehicleCanHaveTrailer = vehicleModel.CanHaveTrailer;
							selectedAccount.AsignedVehicleID = vehicleModel.ID;
							selectedAccount.AsignedVehicleIsUnknown = vehicleModel.IsUnknown;
							selectedAccount.AsignedVehicleLabel = vehicleModel.Label;
							selectedAccount.AsignedVehicleType = vehicleModel.VehicleType;
							conn.Update(selectedAccount);
							result = true;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in UpdateVehicle", ex);
			}
			return result;
		}
		#endregion
		#region GET_VEHICLE
		/// <summary>
		/// Obtenemos el vehículo actual.
		/// </summary>
		/// <returns>El model del vehículo.</returns>
		public VehicleModel GetVehicle()
		{
			// Returns a new VehicleModel when no row exists or the read fails.
			VehicleModel result = new VehicleModel();
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (selectedAccount != null)
						{
							result = new LogedAccountClass(selectedAccount).AsignedVehicle;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetVehicle", ex);
				return new VehicleModel();
			}
			return result;
		}
		#endregion
		#region UPDATE_TRAILER
		/// <summary>
		/// Actualizamos los datos del trailer que utilizamos.
		/// </summary>
		/// <param name="trailerModel"></param>
		/// <returns></returns>
		public bool UpdateTrailer(TrailerModel trailerModel)
		{
			// Changes only the trailer id and label.
			bool result = false;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (selectedAccount != null)
						{
							selectedAccount.AsignedTrailerID = trailerModel.ID;
							selectedAccount.AsignedTrailerLabel = trailerModel.Label;
							conn.Update(selectedAccount);
							result = true;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in UpdateTrailer", ex);
			}
			return result;
		}
		#endregion
		#region GET_TRAILER
		/// <summary>
		/// Obtenemos el trailer actual.
		/// </summary>
		/// <returns>El model del trailer.</returns>
		public TrailerModel GetTrailer()
		{
			// Returns a new TrailerModel when no row exists or the read fails.
			TrailerModel result = new TrailerModel();
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (selectedAccount != null)
						{
							result = new LogedAccountClass(selectedAccount).AsignedTrailer;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetTrailer", ex);
				return new TrailerModel();
			}
			return result;
		}
		#endregion
		#region GET_TEAM_DRIVER
		/// <summary>
		/// Obtenemos el segundo conductor actual.
		/// </summary>
		/// <returns>El model del segundo conductor.</returns>
		public TeamDriverModel GetTeamDriver()
		{
			// The team driver columns are written only by SaveConfiguration. Returns a new
			// TeamDriverModel when no row exists or the read fails.
			TeamDriverModel result = new TeamDriverModel();
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						if (selectedAccount != null)
						{
							result = new LogedAccountClass(selectedAccount).AsignedTeamDriver;
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetTeamDriver", ex);
				return new TeamDriverModel();
			}
			return result;
		}
		#endregion
		#region GET_USER_CONFIGURATION_TO_SAVE
		/// <summary>
		/// RECUPERAMOS LOS DATOS PARA PODER GUARDAR LA CONFIGURACIÓN DEL USUARIO LOGADO
		/// </summary>
		/// <returns></returns>
		public SaveUserConfigurationModel GetUserConfigurationToSave()
		{
			// Needs both the account row and a DeviceInformation row; if either is missing, it
			// returns null.
			SaveUserConfigurationModel result = null;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						var deviceInformation = conn.Table<DeviceInformation>().FirstOrDefault();
						if (selectedAccount != null && deviceInformation != null)
						{
							result = new SaveUserConfigurationModel()
							{
								SelectedDriverID = selectedAccount.AssignedDriverID,
								DeviceID = deviceInformation.DeviceSN,
								Numcli = selectedAccount.Numcli,
								SelectedTrailerID = selectedAccount.AsignedTrailerID,
								SelectedVehicleID = selectedAccount.AsignedVehicleID,
								HasToSendPortugalEvent = false, // ESTE PARAMETRO NO SE VA A UTILIZAR CON ESTE WS,
								DriverSlot = selectedAccount.AssignedDriverSlot
							};
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetUserConfigurationToSave", ex);
				result = null;
			}
			return result;
		}

		/// <summary>
		/// RECUPERAR LA CONFIGURACIÓN PARA LIBERAR UN DISPOSITIVO (EL PC DE LA DEMO, DESPUES DE VARIAS CONFIGURACIONES SE QUEDA SIN VEHICULO Y CONDUCTOR)
		/// </summary>
		/// <param name="hasToSendPortugalEvent"></param>
		/// <returns></returns>
		public SaveUserConfigurationModel GetUserConfigurationToLiberateDevice(bool hasToSendPortugalEvent = false)
		{
			// Same lookup as GetUserConfigurationToSave, but driver, vehicle and trailer ids are
			// -1 while Numcli, the device id and the driver slot are kept.
			SaveUserConfigurationModel result = null;
			try
			{
				lock (dbController.DbLocker)
				{
					using (var conn = new SQLiteConnection(DbPath, true))
					{
						var selectedAccount = conn.Table<LogedAccount>().FirstOrDefault();
						var deviceInformation = conn.Table<DeviceInformation>().FirstOrDefault();
						if (selectedAccount != null && deviceInformation != null)
						{
							result = new SaveUserConfigurationModel()
							{
								SelectedDriverID = -1, // LIBERAMOS EL DISPOSITIVO => ID DRIVER = -1, VEHICLE = -1 TRAILER=-1
								DeviceID = deviceInformation.DeviceSN,
								Numcli = selectedAccount.Numcli,
								SelectedTrailerID = -1, // LIBERAMOS EL DISPOSITIVO => ID DRIVER = -1, VEHICLE = -1 TRAILER=-1
								SelectedVehicleID = -1, // LIBERAMOS EL DISPOSITIVO => ID DRIVER = -1, VEHICLE = -1 TRAILER=-1
								HasToSendPortugalEvent = hasToSendPortugalEvent,
								DriverSlot = selectedAccount.AssignedDriverSlot
							};
						}
						conn.Close();
					}
				}
			}
			catch (Exception ex)
			{
				new LogRepository(DbPath).SaveLog(_context, Comun.LogType.Error, "Error in GetUserConfigurationToSave", ex);
				result = null;
			}
			return result;
		}
		#endregion

		#region NOTIFY EVENTS LOGED OUT
		/// <summary>
		/// CALL WHEN REPONSE LOGIN IS LOGED OUT
		/// </summary>
		public static void NotifyLogedOut()
		{
			// Raises the static event with a new object as sender and empty arguments, and does
			// nothing without subscribers. The stored account is not cleared here.
			if(DeviceLogedOutHandler!=null)
				DeviceLogedOutHandler(new object(), new EventArgs());
		}
		#endregion

		#region Eventos
		/// <summary>
		/// Static, so subscribers receive logout notices no matter which instance they used.
		/// </summary>
		public static EventHandler DeviceLogedOutHandler;
		#endregion
	}
}
