/*
 * Platform actions shared across the app: device type and version queries, saving, opening and
 * listing offline documents, permission checks and requests, battery optimization handling, app
 * closing and image resizing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;

namespace ValvoLor.Services
{

    public interface ISharedActionsService
    {
        void OpenSettings();
        DeviceType GetDeviceType();
        FullDeviceType GetFullDeviceType();
        /// <summary>
        /// The two SaveFile overloads differ only in the Format argument, and both return a string.
        /// </summary>
        string SaveFile(OfflineDocumentsType documentsType, String Filename, byte[] file, string Format);
        string SaveFile(OfflineDocumentsType documentsType, String Filename, byte[] file);
        bool OpenFile(string path);
        List<byte[]> OpenPdfEmbed(string path);
        void DeleteTcDocumentsFolder();
        void CheckBatteryOptimization();
        Task<List<OfflineDocuments>> GetOfflineDocuments(OfflineDocumentsType documentsType);
        bool HasPermissions();
        bool HasToOppenLocationSettings();
        /// <summary>
        /// AskPermissions and OnlyAskPermissions take the same backAlso flag and differ only by
        /// name in this contract.
        /// </summary>
        void AskPermissions(bool backAlso);
        void CloseApp();
        SendLogDeviceInformation GetLogDeviceInfo();
        void CheckAndroidMigration();
        void QuitRestartNotification();
        void OnlyAskPermissions(bool backAlso);
        bool HasOverlayPermissions();
        void AskOverlayPermissions();
        string GetSystemVersion(bool withPlatform);
        bool HasXiaomiBatterySaving();
        void DisableXiaomiBatterySaving();
        /// <summary>
        /// Compares the running system against an AndroidVersions value.
        /// </summary>
        bool IsAtLeastThisAndroidVersion(AndroidVersions version);
        bool SaveFileOnDownloadsPage(string fileName, byte[] fileContent);
        bool AskStoragePermission();
        bool AskCameraPermission();
        /// <summary>
        /// Asynchronously resizes image bytes with maxSizeKB as the size bound.
        /// </summary>
        Task<byte[]> ResizeImageAsync(byte[] imageData, int maxSizeKB);
    }
}
