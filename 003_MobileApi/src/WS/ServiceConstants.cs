namespace MobileApi.WS
{
    /// <summary>
    /// Contiene constantes utilizadas para la conexión contra los Servicios Web.
    /// </summary>
    public static class ServiceConstants
    {
        /// <summary>
        /// Servidor al que apunta la app cuando la variable de entorno FLEET_SERVICE_URL tiene valor
        /// (p. ej. "http://127.0.0.1:5080"); sin ella valen las Url de siempre.
        /// </summary>
        static readonly string FleetServiceUrl = System.Environment.GetEnvironmentVariable("FLEET_SERVICE_URL");

        /// <summary>
        /// Url primaria de los recuros.
        /// </summary>
        public static readonly string BASE_URL = string.IsNullOrEmpty(FleetServiceUrl) ? "https://www.fleet-service.example/Service2/api" : FleetServiceUrl.TrimEnd('/') + "/Service2/api";

        /// <summary>
        /// Url of the chat signalR hubs
        /// </summary>
        public static readonly string SIGNALR_SERVER_URL = string.IsNullOrEmpty(FleetServiceUrl) ? "https://www.fleet-service.example/Service/signalR/hubs" : FleetServiceUrl.TrimEnd('/') + "/Service/signalR/hubs";

        // Nombres documentos
        /// <summary>
        /// Nombre de la determinación de Lugar para acceder a los recursos del servicio Web
        /// </summary>
        public const string LOCATION_SERVICES = "LocationServices";

        /// <summary>
        /// Nombre de la determinación de Archivos para acceder a los recursos del servicio Web
        /// </summary>
        public const string FILE_UPLOAD_SERVICES = "FilesUploader";

        /// <summary>
        /// Nombre de la determinación de Archivos para acceder a la download
        /// </summary>
        public const string FILE_DOWNLOAD_SERVICES = "FileDownload";

        /// <summary>
        /// Nombre de la determinación
        /// </summary>
        public const string FILE_DOWNLOAD_CONTROLLER = "FileDownloadController";

        /// <summary>
        /// Nombre de la determinacion de Autenticaciones para accceder a los recursos del servicio Web
        /// </summary>
        public const string AUTHENTICATION_SERVICES = "Account";

        /// <summary>
        /// Nombre de la determinacion de Configuraciones para accceder a los recursos del servicio Web
        /// </summary>
        public const string DEVICE_CONFIG_SERVICES = "DeviceConfiguration";

        /// <summary>
        /// Nombre de la determinacion de Cargas y facturas para accceder a los recursos del servicio Web
        /// </summary>
        public const string CARD_MOVEMENTS_INOICES_SERVICES = "CardsMovementsInvoices";

        /// <summary>
        /// Nombre de la determinacion de Gestión flota driver para accceder a los recursos del servicio Web
        /// </summary>
        public const string FLEET_MANAGEMENT_SERVICES = "FleetManagement";

        /// <summary>
        /// Nombre de la determinacion de Chat para accceder a los recursos del servicio Web
        /// </summary>
        public const string CHAT_SERVICES = "Chat";

        /// <summary>
        /// Nombre de la determinacion de historico 28 días tacógrafo
        /// </summary>
        public const string SCHEDULER_SERVICES = "DriverScheduleData";

        /// <summary>
        /// Nombre de la determinacion de documentos Clandestinos
        /// </summary>
        public const string CLANDESTINES_SERVICES = "ClandestinesCheck";

        // Nombres recursos
        /// <summary>
        /// Recurso para obtener la versión del servicio.
        /// </summary>
        public const string GET_API_VERSION = "GetServiceVersion";
        /// <summary>
        /// Recurso para almacenar imágenes. 
        /// </summary>
        public const string SAVE_PICTURE_URL = "UploadPicture";

        /// <summary>
        /// Recurso para almacenar archivos. 
        /// </summary>
        public const string SAVE_FILE_URL = "UploadDigitalFile";

        /// <summary>
        /// Recurso para almacenar logs.
        /// </summary>
        public const string SAVE_LOG_URL = "UploadLog";

        /// <summary>
        /// Recusro para almacenar localizaciones (lo usa el dispositivo de forma automatica por eso no esta en la lista de commands)
        /// </summary>
        public const string SAVE_LOCATION_URL = "SaveLocationById";

        /// <summary>
        /// Estamos usando siempre este endpoint para almacenar todo el rato busca localización
        /// </summary>
        public const string SAVE_LOCATIONS_LIST_URL = "SaveLocationsListById";

        /// <summary>
        /// Recurso para almacenar las localizaciones poi
        /// </summary>
        public const string SAVE_POIS_LIST_URL = "SavePoisListById";

        /// <summary>
        /// Recurso para almacenar las localizaciones poi
        /// </summary>
        public const string SAVE_POI = "SavePOIById";

        /// <summary>
        /// Recurso para realizar login.
        /// </summary>
        public const string LOGIN_URL = "Login";

        /// <summary>
        /// Recurso para renovar el token de expiración
        /// </summary>
        public const string RENEW_TOKEN_URL = "RenewToken";

        /// <summary>
        /// Recurso para obtener los datos de información de un archivo a1 (posting drivers)
        /// </summary>
        public const string GET_A1_FILE_INFO = "GetA1FileInfo";

        /// <summary>
        /// Recurso para obtener los datos de información de un archivo manual form (posting drivers)
        /// </summary>
        public const string GET_MANUAL_FORM_FILE_INFO = "GetManualFormFileInfo";

        /// <summary>
        /// Recurso para obtener los datos de información de un archivo de salario (posting drivers)
        /// </summary>
        public const string GET_SALARY_FILE_INFO = "GetSalaryFileInfo";

        /// <summary>
        /// Recurso para obtener los datos de información de un archivo contrato (posting driver)
        /// </summary>
        public const string GET_CONTRACT_INFO = "GetContractFileInfo";

        /// <summary>
        /// Recurso para obtener los documentos de one offline (Documentation + Driver Posting) -- Deprecado
        /// </summary>
        public const string GET_DOCUMENTATION_FILES_LIST_URL = "GetDocumentationFilesList";

        /// <summary>
        /// Recurso para obtener un documento (Usado para casi todos)
        /// </summary>
        public const string GET_FILE_URL = "GetFile";

        /// <summary>
        /// Recurso para generar un documento usado para generar un html -> PDF 
        /// </summary>
        public const string GENERATE_FILE_URL = "GenerateFile";

        /// <summary>
        /// Recurso para enviar un mail con el documento como attachment
        /// </summary>
        public const string SEND_FILE_VIA_EMAIL = "SendFileViaEmail";

        /// <summary>
        /// Recurso para obtener los documentos de one offline (Documentation + Driver Posting) -- Nuevo
        /// </summary>
        public const string GET_MANUAL_FORM_FILES_LIST_URL = "GetManulaFormFilesList";

        /// <summary>
        /// Nuevo recurso para Imi Manual forms
        /// </summary>
        public const string GET_IMI_MANUAL_FORM_FILES_LIST_URL = "GetImiManualFormMultiplesByCountryCertificates";

        /// <summary>
        /// Recurso para obtener los conductores.
        /// </summary>
        public const string GET_DRIVERS_URL = "GetAvailableDrivers";

        /// <summary>
        /// Recurso para obtener los vehículos.
        /// </summary>
        public const string GET_VEHICLES_URL = "GetAvailableVehicles";

        /// <summary>
        /// Recurso para obtener los trailers.
        /// </summary>
        public const string GET_TRAILERS_URL = "GetAvailableTrailers";

        /// <summary>
        /// Recurso para actualizar las configuraciones del dispositivo.
        /// </summary>
        public const string SAVE_CONFIGURATION = "SaveConfiguration";

        /// <summary>
        /// Recurso para guardar el alias del dispositivo para verlo en el traccar server
        /// </summary>
        public const string SAVE_DEVICE_ALIAS = "SaveDeviceAlias";

        /// <summary>
        /// Recurso para obtener los gastos de tarjeta.
        /// </summary>
        public const string GET_AVALIABLE_CARD_EXPENSES = "GetAvaliableExpenses";

        /// <summary>
        /// Recurso para obtener los gastos de tarjeta offline.
        /// </summary>
        public const string GET_AVALIABLE_CARD_EXPENSES_OFFLINE = "GetAvaliableExpensesOffLine";

        /// <summary>
        /// Recurso para subir un ticket
        /// </summary>
        public const string UPLOAD_EXPENSE_TICKET = "UploadExpenseTicket";

        /// <summary>
        /// Recurso para obtener los viajes disponibles.
        /// </summary>
        public const string GET_AVALIABLE_TRIPS_URL = "GetAvaliableTrips";

        /// <summary>
        /// Recurso para obtener los viajes disponibles (paginados).
        /// </summary>
        public const string GET_AVALIABLE_CARGOS_URL = "GetAvaliableCargos";

        /// <summary>
        /// Recurso para obtener los viajes y todas sus incidencias disponibles.
        /// </summary>
        public const string GET_AVALIABLE_TRIPS_WITH_INCIDENCES_URL = "GetAvaliableTripsWithIncidences";

        /// <summary>
        /// Recurso para obtener los detalles de un viaje.
        /// </summary>
        public const string GET_CARGO_DETAILS_URL = "GetCargoDetails";

        /// <summary>
        /// Recurso para declarar un viaje como cargado.
        /// </summary>
        public const string SET_CARGO_LOADED_URL = "SetCargoLoaded";

        /// <summary>
        /// Recurso para declarar un viaje como descargado.
        /// </summary>
        public const string SET_CARGO_UNLOADED_URL = "SetCargoUnloaded";

        /// <summary>
        /// Recurso para subir archivos de flota
        /// </summary>
        public const string UPLOAD_FLEET_FILES_URL = "UploadFleetFiles";

        /// <summary>
        /// Recurso para obtener datos de un usuario dado su email y contraseña
        /// </summary>
        public const string GET_USERID_BY_DEVICE = "GetUserIdByDevice";

        /// <summary>
        /// Recurso para obtener el código de un dispositivo registrado.
        /// </summary>
        public const string GET_DEVICEID = "GetDeviceId";

        /// <summary>
        /// Recurso para obtener chat conversation para autoload 24H
        /// </summary>
        public const string GET_CHAT_HISTORY = "GetChatHistory";

        /// <summary>
        /// Recurso para obtener chat conversation (sin leer) para autoload 30 días
        /// </summary>
        public const string GET_CHAT_NOT_READ_MSGS = "GetChatHistoryUnReadMessages";

        /// <summary>
        /// Recurso para obtener chat conversation (sin leer) para autoload
        /// </summary>
        public const string GET_CHAT_NOT_READ_MSGS_COUNT = "GetChatNotReadMsgsCount";

        /// <summary>
        /// Servicio para obtener todos los datos de Jornada (Lo cargamos a 240H Hacia atras)
        /// </summary>
        public const string GET_DRIVER_SCHEDULER_DATA = "GetDriverSchedulerData";

        /// <summary>
        /// Servicio para obtener todos los datos de Jornada (Lo cargamos a 240H Hacia atras)
        /// </summary>
        public const string GET_DRIVER_SCHEDULER_BLOCK_1_AND_2 = "GetDriverSchedulerDataBlock1AndBlock2"; 

        /// <summary>
        /// Servicio para lanzar la llamada para conseguir el no tacografo doc
        /// </summary>
        public const string REQUEST_NO_TACHOGRAPH_DOCUMENT = "GetRequestS3GpsReport";

        /// <summary>
        /// Servicio para ver el estado del s3 pdf
        /// </summary>
        public const string REQUEST_NO_TACHOGRAPH_DOCUMENT_STATE = "ChecktS3GpsReport";

        /// <summary>
        /// Servicio para enviar notificacion apphleper database filde
        /// </summary>
        public const string SEND_DATABASE_STATE = "UploadBaseModelState";

        public const string GET_GPS_USERS = "GetUsersGpsByDevice";

        public const string GET_POSTING_COVID = "GetPostingCovid";

        /// <summary>
        /// Servicio para consultar si se debe leer la tarjeta o no
        /// Cuenta nombre completo, nombre y apellido
        /// </summary>
        public const string GET_READ_DRIVER_CARD = "GetHasToReadDriverCard";

        /// <summary>
        /// Servicio para enviar imagenes via chat
        /// </summary>
        public const string SEND_CHAT_PICTURE = "SendChatPicture";

        /// <summary>
        /// Servicio para enviar el fichero leido a services y que se apunte para su revisión por FM
        /// </summary>
        public const string SET_FILE_READED_AND_ACCEPTED = "SetFileReadedAndAccepted";

        // Clandestinos
        public const string GET_CLANDESTINES_LIST = "GetClandestinesList";
        public const string SAVE_CLANDESTINES = "SaveClandestine";
        /// <summary>
        /// Recurso para obtener los documentos de Clandestinos
        /// </summary>
        public const string GET_CLANDESTINOS_DOCUMENTATION_FILES_LIST_URL = "GetClandestinesDocumentationDriverFilesList";
        /// <summary>
        /// Recurso para subir el chequeo de clandestinos con su firma
        /// </summary>
        public const string SEND_CLANDESTINES = "SandClandestines";
    }
}
