/*
 * The rows of the device information page. The alias and the dates of the last GPS and GSM
 * positions change while the page is shown, so DeviceInfo is rebuilt and notified.
 */
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MobileApi.Comun.BindingModels
{
    public class ShowDeviceInfoBinding : INotifyPropertyChanged
    {
        DeviceInformation _deviceInfo { get; set; }
        LogedAccountClass _account { get; set; }
        string _alias { get; set; }
        DateTime? _gsmLastLocation { get; set; }
        DateTime? _gpsLastLocation { get; set; }

        public string Privacy { get; set; }

        public List<DeviceInfoModel> DeviceInfo
        {
            get
            {
                return new List<DeviceInfoModel>
                {
                    new DeviceInfoModel(DeviceConfigEnum.NickName, Translations.device_alias, _alias),
                    new DeviceInfoModel(DeviceConfigEnum.SerialNumber, Translations.device_id, _deviceInfo?.DeviceSN),
                    new DeviceInfoModel(DeviceConfigEnum.Model, Translations.device_model, $"{_deviceInfo?.ManuFacturer} {_deviceInfo?.Model}".Trim()),
                    new DeviceInfoModel(DeviceConfigEnum.Version, Translations.version, CommonRepository.GetAppVersion()),
                    new DeviceInfoModel(DeviceConfigEnum.CompanyInfo, Translations.empresa, _account?.CompanyName),
                    new DeviceInfoModel(DeviceConfigEnum.DriverIdentificador, Translations.driver, _account?.AsignedDriver?.IsUnknown == false ? _account.AsignedDriver.Name : string.Empty),
                    new DeviceInfoModel(DeviceConfigEnum.LastGpsDate, "GPS", DateString(_gpsLastLocation)),
                    new DeviceInfoModel(DeviceConfigEnum.LastGsmDate, "GSM", DateString(_gsmLastLocation)),
                };
            }
        }

        public ShowDeviceInfoBinding(DeviceInformation deviceInfo, LogedAccountClass account, DateTime? gsmLastLocation, DateTime? gpsLastLocation)
        {
            _deviceInfo = deviceInfo;
            _account = account;
            _alias = deviceInfo?.DeviceAlias;
            _gsmLastLocation = gsmLastLocation;
            _gpsLastLocation = gpsLastLocation;
            Privacy = Translations.politica_privacidad;
        }

        public void ChangeAlias(string alias)
        {
            _alias = alias;
            OnPropertyChanged(nameof(DeviceInfo));
        }

        public void LastLocationDatesChanged(DateTime? gsmLastLocation, DateTime? gpsLastLocation)
        {
            _gsmLastLocation = gsmLastLocation;
            _gpsLastLocation = gpsLastLocation;
            OnPropertyChanged(nameof(DeviceInfo));
        }

        private string DateString(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("dd/MM/yyyy HH:mm:ss") : string.Empty;
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
