/*
 * Builds the main menu's feature buttons, with each one's visibility taken from the device
 * settings or, for the card button, from the driver's card. It also offers a pending-upload button
 * whose caption carries a count read from the local database. The constructor creates every button
 * once; SetSettings later only flips Visible on those existing objects, so it needs the
 * constructor to have run and non-null settings and driver. Chat, Tracking and PendingFilesCount
 * announce changes through ChangeAllProperties, which raises notices for a fixed list of names so
 * bound views re-read them.
 */
using System.ComponentModel;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Models.DeviceConfiguration;

namespace MobileApi.Comun.BindingModels
{
    public class MainMenuPageBinding : MenuBaseBinding, INotifyPropertyChanged
    {
        public CustomButtonWithPictureBinding TachoApp { get; set; }

        public CustomButtonWithPictureBinding FleetManagement { get; set; }

        public CustomButtonWithPictureBinding SendPoiOrDocumment { get; set; }

        public CustomButtonWithPictureBinding Documentation { get; set; }

        public CustomButtonWithPictureBinding PostedDriver { get; set; }

        public CustomButtonWithPictureBinding TachoEU { get; set; }

        public CustomButtonWithPictureBinding Zalsalor { get; set; }

        public CustomButtonWithPictureBinding Clandestinos { get; set; }

        /// <summary>
        /// Private backing store for Chat, read and written only through the public property.
        /// </summary>
        CustomButtonWithPictureBinding _Chat { get; set; }

        public CustomButtonWithPictureBinding Chat
        {
            get
            {
                return _Chat;
            }
            set
            {
                // Compares references, so assigning the same instance raises no notices, while a
                // new instance always does, even with identical contents.
                if (!ReferenceEquals(_Chat, value))
                {
                    _Chat = value;
                    ChangeAllProperties();
                }
            }
        }

        CustomButtonWithPictureBinding _Tracking { get; set; }

        public CustomButtonWithPictureBinding Tracking
        {
            get
            {
                return _Tracking;
            }
            set
            {
                // Unlike Chat, every assignment raises notices, even when the same object is
                // assigned again.
                _Tracking = value;
                ChangeAllProperties();
            }
        }

        int _PendingFilesCount { get; set; }

        public int PendingFilesCount
        {
            get
            {
                return _PendingFilesCount;
            }
            set
            {
                // Only a real change raises notices; setting 3 when the value is already 3 is
                // silent.
                if (_PendingFilesCount != value)
                {
                    _PendingFilesCount = value;
                    ChangeAllProperties();
                }
            }
        }

        public CustomButtonWithPictureBinding PendingFiles
        {
            get
            {
                // Built anew on each read, so it always matches the current count: with 2 pending
                // the caption is files_to_upload_f formatted with 2 and the flag is true, while at
                // 0 the flag is false.
                return new CustomButtonWithPictureBinding(string.Format(Translations.files_to_upload_f, PendingFilesCount), LocalResources.send, PendingFilesCount > 0);
            }
        }

        public DeviceType DeviceType { get; set; }

        /// <summary>
        /// Android gets 65 wide, 70 high and radius 40; every other DeviceType gets 66, 93 and 27.
        /// </summary>
        public int SpeedWidth
        {
            get
            {
                if (DeviceType == DeviceType.Android)
                    return 65;

                return 66;
            }
        }

        public int SpeedHeight
        {
            get
            {
                if (DeviceType == DeviceType.Android)
                    return 70;
                return 93;
            }
        }

        public int SpeedRadius
        {
            get
            {
                if (DeviceType == DeviceType.Android)
                    return 40;

                return 27;
            }
        }

        public MainMenuPageBinding(string DbPath, bool TrackingEnabled, DeviceSettings settings, DriverModel driver, DeviceType deviceType)
        {
            Tracking = new CustomButtonWithPictureBinding(Translations.enable_GPS, LocalResources.gps, !TrackingEnabled);
            // The count is read once here from the SavedFilesRepository at DbPath; later uploads
            // or saves only show after PendingFilesCount is set again.
            PendingFilesCount = new SavedFilesRepository(DbPath).GetSavedFilesCount();
            DeviceType = deviceType;

            // Without settings every button uses the two-argument constructor, so its visibility
            // is left to CustomButtonWithPictureBinding's own default.
            if (settings != null)
            {
                Documentation = new CustomButtonWithPictureBinding(Translations.btn_documentation, LocalResources.documents, settings.FleetDocumentsEnabled);
                SendPoiOrDocumment = new CustomButtonWithPictureBinding(Translations.btn_send_picture_or_poi, LocalResources.picture_or_poi, settings.POIEnabled);
                PostedDriver = new CustomButtonWithPictureBinding(Translations.btn_driver_posting, LocalResources.driver_menu, settings.DriverPostingEnabled);
                FleetManagement = new CustomButtonWithPictureBinding(Translations.btn_trip_management, LocalResources.trip_management, settings.TripManagementEnabled);
                TachoEU = new CustomButtonWithPictureBinding(Translations.tacografo_eu, LocalResources.tacho, settings.FilesDownloadEnabled);
                Chat = new CustomButtonWithPictureBinding(Translations.chat, LocalResources.chat, settings.ChatEnabled);
                // The card button is shown only when the driver has a card and its CardID is not
                // -1.
                Zalsalor = new CustomButtonWithPictureBinding(Translations.btn_zalsalor, LocalResources.card, driver.Card != null && driver.Card.CardID != -1);
                // The caption is the literal "TachoApp", not a Translations entry.
                TachoApp = new CustomButtonWithPictureBinding("TachoApp", LocalResources.tacho_app, settings.TachoAppEnabled);
                Clandestinos = new CustomButtonWithPictureBinding(Translations.clandestinos, LocalResources.clandestinos, settings.ClandestinosEnabled);
            }
            else
            {
                Documentation = new CustomButtonWithPictureBinding(Translations.btn_documentation, LocalResources.documents);
                SendPoiOrDocumment = new CustomButtonWithPictureBinding(Translations.btn_send_picture_or_poi, LocalResources.picture_or_poi);
                PostedDriver = new CustomButtonWithPictureBinding(Translations.btn_driver_posting, LocalResources.driver_menu);
                FleetManagement = new CustomButtonWithPictureBinding(Translations.btn_trip_management, LocalResources.trip_management);
                TachoEU = new CustomButtonWithPictureBinding(Translations.tacografo_eu, LocalResources.tacho);
                Chat = new CustomButtonWithPictureBinding(Translations.chat, LocalResources.chat);
                Zalsalor = new CustomButtonWithPictureBinding(Translations.btn_zalsalor, LocalResources.card);
                TachoApp = new CustomButtonWithPictureBinding("TachoApp", LocalResources.tacho_app);
                Clandestinos = new CustomButtonWithPictureBinding(Translations.clandestinos, LocalResources.clandestinos);
            }
        }

        /// <summary>
        /// Changes only Visible on the objects built in the constructor and raises no notices of
        /// its own, so whether views update depends on those button objects.
        /// </summary>
        public void SetSettings(bool TrackingEnabled, DeviceSettings settings, DriverModel driver)
        {
            Tracking.Visible = !TrackingEnabled;
            Documentation.Visible = settings.FleetDocumentsEnabled;
            SendPoiOrDocumment.Visible = settings.POIEnabled;
            PostedDriver.Visible = settings.DriverPostingEnabled;
            FleetManagement.Visible = settings.TripManagementEnabled;
            TachoEU.Visible = settings.FilesDownloadEnabled;
            Chat.Visible = settings.ChatEnabled;
            Zalsalor.Visible = driver.Card != null && driver.Card.CardID != -1;
            TachoApp.Visible = settings.TachoAppEnabled;
            Clandestinos.Visible = settings.ClandestinosEnabled;
        }

        /// <summary>
        /// Covers seven names only; Documentation, SendPoiOrDocumment, PostedDriver,
        /// FleetManagement and TachoEU are not in the list.
        /// </summary>
        private void ChangeAllProperties()
        {
            OnPropertyChanged(nameof(PendingFiles));
            OnPropertyChanged(nameof(PendingFilesCount));
            OnPropertyChanged(nameof(Chat));
            OnPropertyChanged(nameof(Tracking));
            OnPropertyChanged(nameof(Zalsalor));
            OnPropertyChanged(nameof(TachoApp));
            OnPropertyChanged(nameof(Clandestinos));
        }
    }
}
