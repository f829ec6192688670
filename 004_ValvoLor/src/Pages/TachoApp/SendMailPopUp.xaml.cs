/*
 * Shows a popup that asks for an email address, checks it, and asks the mobile web service to mail
 * one document or a group of documents, depending on the document type the popup was built with.
 * The constructor stores the document and database path in static fields, which the tap handler
 * and the send routine then read. A tap trims and validates the address. SendMail then swaps the
 * form for a loading view and calls the service. It closes the popup on success or restores the
 * form on failure, and reports the outcome through FileSendedHandler.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models;
using MobileApi.WS.Models.FileDownlod;
using Rg.Plugins.Popup.Pages;
using System;
using System.Net.Mail;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.TachoApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMailPopUp : PopupPage
    {
        /// <summary>
        /// Static, so constructing another popup replaces the path that every instance uses for
        /// repositories and the service client.
        /// </summary>
        private static string DbPath;
        private const LogContext _context = LogContext.UiPopupSendMail;
        /// <summary>
        /// Raised after each service call that returns, with true only when the result is non-null
        /// and reports Success; not raised when an exception is thrown.
        /// </summary>
        public EventHandler<bool> FileSendedHandler;
        /// <summary>
        /// Static like DbPath, so the most recently constructed popup decides which document every
        /// instance sends.
        /// </summary>
        private static DocumentToSendByMail Document;

        public SendMailPopUp(DocumentToSendByMail document)
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            frmColor.Background = ColorUtils.EnabledBackground();
            Document = document;
            BindingContext = new SendMailModalBinding();
            // The form starts visible and the loading view hidden; SendMail swaps them while the
            // request runs.
            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
        }

        private void btnSend_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A null text box value becomes empty, and surrounding spaces are removed, so the
                // trimmed address is both validated and sent.
                var mail = (txtMail.Text ?? string.Empty).Trim();
                if (mail != "" && IsMailValid(mail))
                {
                    SendMail(mail);
                }
                else
                {
                    // Empty or malformed addresses only show a toast and keep the popup open.
                    new NotificationService().ShowToast(Translations.email_invalid, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Log, "Error in btnSend_Tapped", ex);
            }
        }

        /// <summary>
        /// Relies on the MailAddress constructor throwing for text it cannot parse; any exception
        /// gives false, otherwise true.
        /// </summary>
        public bool IsMailValid(string emailaddress)
        {
            try
            {
                MailAddress m = new MailAddress(emailaddress);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private PostingDocumentCountry GetCountryFromLenguaje(string lenguaje)
        {
            var result = PostingDocumentCountry.NA;
            try
            {
                // Uses the text before the first hyphen, e.g. "FR-xx" gives "FR" and so France;
                // the match is case-sensitive, so "fr-FR" gives NA. A null language throws, is
                // logged, and also yields NA.
                var aux = lenguaje.Split('-')[0];
                switch (aux)
                {
                    case "DE":
                        result = PostingDocumentCountry.Germany;
                        break;
                    case "FR":
                        result = PostingDocumentCountry.France;
                        break;
                    case "IT":
                        result = PostingDocumentCountry.Italy;
                        break;
                    case "NL":
                        result = PostingDocumentCountry.Netherland;
                        break;
                    default:
                        result = PostingDocumentCountry.NA;
                        break;
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Log, "Error in GetCountryFromLenguaje", ex);
                result = PostingDocumentCountry.NA;
            }
            return result;
        }

        /// <summary>
        /// Async void, so callers cannot await it; the outer catch keeps exceptions from escaping.
        /// </summary>
        private async void SendMail(string mail)
        {
            try
            {
                loadedLayout.IsVisible = false;
                // Gives the loading view the form's current size so the popup keeps its dimensions
                // while the form is hidden.
                loadingLayout.HeightRequest = loadedLayout.Height;
                loadingLayout.WidthRequest = loadedLayout.Width;
                loadingLayout.ForceLayout();
                loadingLayout.IsVisible = true;
                // NormalDocument sends a single DocumentId through SendFileViaEmail; every other
                // type sends DocumentIds with their date ranges through SandClandestines.
                if (Document.DocumentType == SendDocumentType.NormalDocument)
                {
                    var commonRepository = new CommonRepository(DbPath);
                    // Country comes from the document when set; only a null value falls back to
                    // the country derived from the app language.
                    var request = new SendFileViaEmailModel
                    {
                        DeviceID = commonRepository.GetSerialNumber(),
                        Email = mail,
                        Language = CommonRepository.GetLenguaje(),
                        FileID = Document.DocumentId,
                        Generate = Document.Generate,
                        IsNewVersion = true,
                        Type = (DriverPostingType)Document.TypeID,
                        Country = Document.Country ?? GetCountryFromLenguaje(CommonRepository.GetLenguaje()),
                    };

                    var result = await new MobileApi.WS.MobileApi(DbPath).SendFileViaEmail(request);

                    // A null result counts as failure, so the form comes back and the user can
                    // retry with the same popup.
                    if (result != null && result.Success)
                    {
                        CustomNavigation.PopPopUp();
                        new NotificationService().ShowToast(Translations.contract_email_sent, ToastDuration.Short, ToastType.Toast);
                    }
                    else
                    {
                        loadingLayout.IsVisible = false;
                        loadedLayout.IsVisible = true;
                        new NotificationService().ShowToast(Translations.contract_email_error, ToastDuration.Short, ToastType.Toast);
                    }

                    // Called after the popup is closed or the form restored, so subscribers see
                    // the final UI state.
                    if (FileSendedHandler != null)
                        FileSendedHandler(this, result != null && result.Success);
                }
                else
                {
                    // Same show, call and restore sequence as above, but the request carries the
                    // document id list and DatesRanges instead of one FileID.
                    var commonRepository = new CommonRepository(DbPath);
                    var logedAccountRepository = new LogedAccountRepository(DbPath);
                    var logedAccount = logedAccountRepository.GetLoggedAccount();
                    var request = new SendClandestinosToPoliceWS
                    {
                        DeviceID = commonRepository.GetSerialNumber(),
                        Language = CommonRepository.GetLenguaje(),
                        Nfaxes = Document.DocumentIds,
                        Email = mail,
                        DatesRanges = Document.DatesRanges
                    };

                    var result = await new MobileApi.WS.MobileApi(DbPath).SandClandestines(request);

                    if (result != null && result.Success)
                    {
                        CustomNavigation.PopPopUp();
                        new NotificationService().ShowToast(Translations.contract_email_sent, ToastDuration.Short, ToastType.Toast);
                    }
                    else
                    {
                        loadingLayout.IsVisible = false;
                        loadedLayout.IsVisible = true;
                        new NotificationService().ShowToast(Translations.contract_email_error, ToastDuration.Short, ToastType.Toast);
                    }

                    if (FileSendedHandler != null)
                        FileSendedHandler(this, result != null && result.Success);
                }
            }
            catch (Exception ex)
            {
                // On an exception the form is restored without a toast, and FileSendedHandler is
                // not raised.
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Log, "Error in SendMail", ex);
                loadingLayout.IsVisible = false;
                loadedLayout.IsVisible = true;
            }
        }
    }
}
