/*
 * Keeps the logged-in account in SQLite as one flat LogedAccount row, with the assigned driver,
 * driver card, vehicle, trailer and team driver spread into prefixed scalar columns because a row
 * holds no nested objects. LogedAccountClass reverses this: given a row, it rebuilds the nested
 * SelectedDriverModel, VehicleModel, TrailerModel and TeamDriverModel. Any column added to the row
 * must also be mapped in that constructor, or it is stored but never appears in the nested view.
 */
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration.DriverModels;
using SQLite;
using System;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(LogedAccount))]
    public class LogedAccount
    {
        /// <summary>
        /// Parameterless constructor required by sqlite-net to materialise the rows it reads.
        /// </summary>
        public LogedAccount()
        { }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string User { get; set; }
        public string Client { get; set; }
        public string ClientCountry { get; set; }
        public string Password { get; set; }
        public int Numcli { get; set; }
        public string Token { get; set; }
        public string CompanyName { get; set; }
        public string PtCompanyInfo { get; set; }
        public string PtNorleliaInfo { get; set; }
        public string DeviceAlias { get; set; }
        public int UserId { get; set; }
        public int AssignedDriverID { get; set; }
        public string AssignedDriverIdIdentificador { get; set; }
        public string AssignedDriverIdentificadorFormated { get; set; }
        public string AssignedDriverName { get; set; }
        public bool AssignedDriverIsUnknown { get; set; }
        public bool AssignedDriverHasPassword { get; set; }
        public bool AssignedDriverHasCardVerification { get; set; }
        public string AssignedDriverPassword { get; set; }
        /// <summary>
        /// The driver slot is stored as its numeric byte and cast back to DrivingType in
        /// LogedAccountClass; that cast does not check that the number is a defined enum member.
        /// </summary>
        public byte AssignedDriverSlot { get; set; }
        //Portugal Info
        public DateTime AsignedDriverBirthDate { get; set; }
        public string AsignedDriverProfessionalCategory { get; set; }
        /// <summary>
        /// Like the birth date above, this DateTime is non-nullable, so an unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime AsignedDriverWorkStartDate { get; set; }
        public string AsignedDriverAdress { get; set; }
        public string AsignedDriverEmail { get; set; }
        /// <summary>
        /// Also non-nullable; an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime AssignedDriverClandestinosUnregisterDate { get; set; }
        //Card
        public int DriverCardCardID { get; set; }
        public string DriverCardCardNumber { get; set; }
        //Vehicle
        public int AsignedVehicleID { get; set; }
        public int AsignedVehicleType { get; set; }
        public string AsignedVehicleLabel { get; set; }
        public bool AsignedVehicleCanHaveTrailer { get; set; }
        public bool AsignedVehicleIsUnknown { get; set; }
        //Trailer
        public int AsignedTrailerID { get; set; }
        public string AsignedTrailerLabel { get; set; }
        //TeamDriver
        public int AsignedTeamDriverID { get; set; }
        public string AsignedTeamDriverName { get; set; }
        public byte AsignedTeamDriverSlot { get; set; }
        public string AsignedTeamDriverIdentifier { get; set; }
    }

    /// <summary>
    /// Nested, non-table view of a LogedAccount row; it has no Table or PrimaryKey attributes, and
    /// its only constructor takes a row.
    /// </summary>
    public class LogedAccountClass
    {
        public int Id { get; set; }
        public string User { get; set; }
        public string Client { get; set; }
        public string Password { get; set; }
        public int Numcli { get; set; }
        public string ClientCountry { get; set; }
        public string Token { get; set; }
        public string CompanyName { get; set; }
        public string PtCompanyInfo { get; set; }
        public string PtNorleliaInfo { get; set; }
        public string DeviceAlias { get; set; }
        public int UserId { get; set; }
        public SelectedDriverModel AsignedDriver { get; set; }
        public VehicleModel AsignedVehicle { get; set; }
        public TrailerModel AsignedTrailer { get; set; }
        public TeamDriverModel AsignedTeamDriver { get; set; }

        /// <summary>
        /// With a null account every property keeps its default, so AsignedDriver, AsignedVehicle,
        /// AsignedTrailer and AsignedTeamDriver are null. With a row, all four nested objects are
        /// always created, even when their ID columns are 0, so a non-null object does not by
        /// itself show that anything is assigned.
        /// </summary>
        public LogedAccountClass(LogedAccount account)
        {
            if (account != null)
            {
                Id = account.Id;
                User = account.User;
                Client = account.Client;
                Password = account.Password;
                Numcli = account.Numcli;
                Token = account.Token;
                CompanyName = account.CompanyName;
                DeviceAlias = account.DeviceAlias;
                UserId = account.UserId;
                ClientCountry = account.ClientCountry;
                PtCompanyInfo = account.PtCompanyInfo;
                PtNorleliaInfo = account.PtNorleliaInfo;

                // The driver card columns become the nested DriverCardModel. The five Portugal
                // columns are passed to DriverPortugalInfo by position as birth date, category,
                // work start date, address and email, so their order matters.
                AsignedDriver = new SelectedDriverModel
                {
                    Card = new DriverCardModel
                    {
                        CardID = account.DriverCardCardID,
                        CardNumber = account.DriverCardCardNumber,
                    },
                    Identifier = account.AssignedDriverIdIdentificador,
                    IdentifierFormatted = account.AssignedDriverIdentificadorFormated,
                    ID = account.AssignedDriverID,
                    IsUnknown = account.AssignedDriverIsUnknown,
                    Name = account.AssignedDriverName,
                    HasCardVerification = account.AssignedDriverHasCardVerification,
                    HasPassword = account.AssignedDriverHasPassword,
                    Password = account.AssignedDriverPassword,
                    Slot = (DrivingType)account.AssignedDriverSlot,
                    PortugalInfo = new DriverPortugalInfo(account.AsignedDriverBirthDate, account.AsignedDriverProfessionalCategory, account.AsignedDriverWorkStartDate, account.AsignedDriverAdress, account.AsignedDriverEmail),
                    ClandestinosUnregisterDate = account.AssignedDriverClandestinosUnregisterDate
                };

                AsignedVehicle = new VehicleModel()
                {
                    CanHaveTrailer = account.AsignedVehicleCanHaveTrailer,
                    ID = account.AsignedVehicleID,
                    IsUnknown = account.AsignedVehicleIsUnknown,
                    Label = account.AsignedVehicleLabel,
                    VehicleType = account.AsignedVehicleType
                };

                AsignedTrailer = new TrailerModel()
                {
                    ID = account.AsignedTrailerID,
                    Label = account.AsignedTrailerLabel
                };

                // The team driver slot uses the same unchecked byte-to-DrivingType cast as the
                // main driver.
                AsignedTeamDriver = new TeamDriverModel
                {
                    ID = account.AsignedTeamDriverID,
                    Identifier = account.AsignedTeamDriverIdentifier,
                    Name = account.AsignedTeamDriverName,
                    Slot = (DrivingType)account.AsignedTeamDriverSlot
                };
            }            
        }
    }
}
