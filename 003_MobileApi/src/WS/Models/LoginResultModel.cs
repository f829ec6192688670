/*
 * Login outcome built on BaseResultModel. The parameterless constructor yields a valid success
 * with empty token, error and alias, and the field constructor fills the main flags. The error
 * constructors mark failure and set IsValid false, while setting HasContract and
 * HasAnyDriverOrVehicleInForce to true. LoginResultModelExtended redeclares UserId and
 * SerialNumber with new, so code holding a LoginResultModel reference reads the base properties,
 * not the extended values.
 */
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using System;

namespace MobileApi.WS.Models
{
    public class LoginResultModel : BaseResultModel
    {
        public string Token { get; set; }
        public bool IsOnBlackList { get; set; }
        public bool AlreadyUsed { get; set; }
        public bool IsValidDeviceDate { get; set; }
        public bool AlreadyUsedInAnotherCustommer { get; set; }
        public string AssignedCustomerName { get; set; }
        public bool HasContract { get; set; }
        public bool HasAnyDriverOrVehicleInForce { get; set; }
        public int Numcli { get; set; }
        public string SerialNumber { get; set; }
        public int UserId { get; set; }
        public string CompanyCountry { get; set; }
        public string CompanyName { get; set; }
        public string PtCompanyInfo { get; set; }
        public string PtNorleliaInfo { get; set; }

        public bool IsValid { get; set; }
        public DeviceConfigModel DeviceConfig { get; set; }
        public string Alias { get; set; }
        public FeaturesVisibilitySettingsModel MainFeaturesSettings { get; set; }

        public LoginResultModel()
        {
            Token        = string.Empty;
            ErrorMessage = string.Empty;
            IsValid      = true;
            Alias = string.Empty;
        }
        /// <summary>
        /// Implicitly calls the parameterless base, so Success is true; ErrorMessage is left null,
        /// unlike the parameterless constructor, which sets it empty.
        /// </summary>
        public LoginResultModel(string token, bool isOnBlackList, bool alreadyUsed, bool hasContract , bool isValid, int numcli, string companyName, string alias)
        {
            Token         = token;
            IsOnBlackList = isOnBlackList;
            AlreadyUsed   = alreadyUsed;
            HasContract   = hasContract;
            Numcli        = numcli;
            IsValid       = isValid;
            CompanyName   = companyName;
            Alias         = alias;
        }
        /// <summary>
        /// Setting both flags true means a failed result does not also report a missing contract or
        /// a missing in-force driver or vehicle.
        /// </summary>
        public LoginResultModel(string errorMessage): base(errorMessage)
        {
            HasContract                = true;
            HasAnyDriverOrVehicleInForce = true;
            IsValid = false;
        }
        public LoginResultModel(string errorMessage, Exception ex) : base(errorMessage, ex)
        {
            HasContract = true;
            HasAnyDriverOrVehicleInForce = true;
            IsValid = false;
        }
    }

    public class LoginResultModelExtended : LoginResultModel
    {
        /// <summary>
        /// Hides rather than overrides: through a LoginResultModel reference, UserId reads the base
        /// value, which these constructors never set, so it is 0 instead of -1.
        /// </summary>
        public new int UserId { get; set; }

        public new string SerialNumber { get; set; }

        public LoginResultModelExtended() : base()
        {
            UserId = -1;
            SerialNumber = string.Empty;
        }

        public LoginResultModelExtended(string token, bool isOnBlackList, bool alreadyUsed, bool hasContract, bool isValid, int numcli, string companyName, string alias, int userid, string serialNumber) 
            : base(token, isOnBlackList, alreadyUsed, hasContract, isValid, numcli, companyName, alias)
        {
            UserId       = userid;
            SerialNumber = serialNumber;
        }
        /// <summary>
        /// SerialNumber is not set here and stays null, unlike the parameterless constructor, which
        /// sets it empty.
        /// </summary>
        public LoginResultModelExtended(string errorMessage) : base(errorMessage)
        {
            UserId = -1;
        }
        public LoginResultModelExtended(string errorMessage, Exception ex) : base(errorMessage, ex)
        {
            UserId = -1;
        }
    }
}
