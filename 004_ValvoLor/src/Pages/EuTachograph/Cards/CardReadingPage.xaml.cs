/*
 * Reads a smart card and shows the result on a page. When the page appears, it validates the token
 * and runs StartReadingCard on a new thread. The read result is then handled on the main thread,
 * which sends the file and sets the bound FinishText and Succes from the send outcome. A static
 * CardReaderService event feeds progress text and, on disconnection, sets IsCanceled so the
 * reading path no longer changes the binding. Disappearing cancels the loading view, unsubscribes
 * and disconnects the card, and every error is logged through LogRepository at DbPath.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.WS.Models.FileDownlod;
using System;
using ValvoLor.Helpers;
using ValvoLor.Readers.Card;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Traducciones = MobileApi.Traducciones;

namespace ValvoLor.Pages.EuTachograph.Cards {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardReadingPage : ValvoLor.Helpers.NorleliaView {

        /// <summary>
        /// Static, so all instances share it, and each constructor reassigns it before any logging
        /// can happen.
        /// </summary>
        private static string DbPath;

        private const LogContext _context = LogContext.CardEuService;

        private CardReadingPageBinding _binding;

        private CardReaderService _service;
        /// <summary>
        /// Cleared at the start of each read and set by the disconnection event, which blocks the
        /// binding updates in StartReadingCard.
        /// </summary>
        private bool IsCanceled;

        public CardReadingPage() {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            _binding = new CardReadingPageBinding();
            BindingContext = _binding;
            _service = new CardReaderService();
            // The event is static, so the subscription would keep this page referenced if
            // OnDisappearing did not remove it.
            CardReaderService.CardReaderHandler += CardReaderHandlerChanged;
        }

        public async void StartReadingCard() {
            try {
                IsCanceled = false;
                SmartCardReadingResponse cardResult = null;
                SmartCardReadingResponse result = await _service.ReadCard();
                if (result != null) {
                    cardResult = result;
                }
                // Exceptions inside this async lambda are caught and logged here, because the
                // outer try does not see them.
                MainThread.BeginInvokeOnMainThread(async () => {
                    try {
                    if (AppHelper.IsCardDetachedEnabled) {
                        // Runs whenever detached mode is enabled, whether or not the read
                        // succeeded, and before any file is sent.
                        if (!await _service.StartDisconnectedCardHandler()) {
                            AppHelper.AppHelperHandler(new AppHelperHandlerModel(AppHelperHandlerEnum.NoDetachedMode));
                        }
                    }
                    if (IsCanceled == false && cardResult != null && cardResult.Succes == true) {
                        DriverFileSendingResult sendResult = await _service.SendFile(new FileWithName(cardResult.FileContent, cardResult.FileName));
                        if (_binding != null) {
                            // SendToWS and SaveOnPending both count as success and differ only in
                            // text, while Error marks failure. Any other value leaves the binding
                            // unchanged.
                            if (sendResult == DriverFileSendingResult.SendToWS) {
                                _binding.FinishText = Traducciones.Translations.file_sended_to_service;
                                _binding.Succes = true;
                            } else if (sendResult == DriverFileSendingResult.SaveOnPending) {
                                _binding.FinishText = Traducciones.Translations.unable_to_send_file;
                                _binding.Succes = true;
                            } else if (sendResult == DriverFileSendingResult.Error) {
                                _binding.FinishText = Traducciones.Translations.error_saving_file;
                                _binding.Succes = false;
                            }
                        }
                    } else if (IsCanceled == false && _binding != null) {
                        // For a failed read, the service's ResultMessage is shown. If ReadCard
                        // returned null, connection_lost is shown instead.
                        _binding.FinishText = cardResult != null ? cardResult.ResultMessage : Traducciones.Translations.connection_lost;
                        _binding.Succes = false;
                    }
                    } catch (Exception ex) {
                        new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in StartReadingCard", ex.ToString());
                    }
                });
            } catch (Exception ex) {
                // Reached when ReadCard or the scheduling call throws. The UI update is marshalled
                // back to the main thread.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in StartReadingCard", ex.ToString());
                MainThread.BeginInvokeOnMainThread(() => {
                    if (IsCanceled == false && _binding != null) {
                        _binding.FinishText = Traducciones.Translations.connection_lost;
                        _binding.Succes = false;
                    }
                });
            }
        }

        public override void OnAppearing() {
            AppHelper.ValidateTokken(_context);
            // StartReadingCard is async void, so this thread only starts it and ends at its first
            // await.
            System.Threading.Thread newThread = new System.Threading.Thread(() => {
                StartReadingCard();
            });
            newThread.Start();
            base.OnAppearing();
        }

        public override void OnDisappearing() {
            // Unlike OnAppearing, this override does not call the base method.
            customLoading.Cancel();
            CardReaderService.CardReaderHandler -= CardReaderHandlerChanged;
            if (_service != null) {
                _service.DisconectCard();
            }
        }

        private void CardReaderHandlerChanged(object sender, CardHandlerModel e) {
            try {
                CardHandlerEnum handlerType = e.HandlerType;
                switch (handlerType) {
                    case CardHandlerEnum.ProgressChanged:
                        // The payload is cast directly to string, so a non-string payload throws
                        // and is logged by the catch below.
                        string progress = (string)e.HandlerObject;
                        if (_binding != null) {
                            _binding.ProgressText = progress;
                        }
                        break;

                    case CardHandlerEnum.CardDiconnected:
                        // Setting this before the text means a read that finishes later will not
                        // replace connection_lost with its own message.
                        IsCanceled = true;
                        if (_binding != null) {
                            _binding.FinishText = Traducciones.Translations.connection_lost;
                            _binding.Succes = false;
                        }
                        break;
                }
            } catch (Exception ex) {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CardReaderHandlerChanged", ex);
            }
        }
    }
}
