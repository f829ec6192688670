/*
 * Keeps one shared connection to a smart card reader and offers async calls that check the reader
 * and card, read the card, fetch login data and watch for the card being pulled out. The
 * connection model lives in static fields, so it outlives any one instance. Most public methods
 * fill `_ConectedCard` from `SmartCardReaderLogic.GetConnectedCard` on a background task before
 * they use it, and `DisconectCard` clears it. Card removal is watched two ways: a state-change
 * listener on classic readers, and a polling thread built from an `SCard` and reader name. Each
 * raises `DriverCardDisconnected` only while `AppHelper.IsCardDetachedEnabled` is set and an
 * account is logged in. Errors go to the SQLite log and come back as false or null.
 */
using Com.Ralnono.Smartcard;
using Com.Qualanex.Gurelorribexlib;
using Com.Veldevex.Libs;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Droid.Readers.Card;
using ValvoLor.Readers.Card;

namespace ValvoLor.Droid.Services
{
    public class SmartCardReaderOptimiced
    {
        /// <summary>
        /// Belongs to the instance, so a new logic object is built whenever the singleton is
        /// rebuilt after `DisconectCard`.
        /// </summary>
        private readonly SmartCardReaderLogic _Logic;
        /// <summary>
        /// Shared by every instance and call. `ReadCard` and `GetCardLoginInfo` pass it by ref, so
        /// the logic can replace the stored model.
        /// </summary>
        private static ConectedSmartCardModel _ConectedCard;
        /// <summary>
        /// Singleton slot. `DisconectCard` sets it to null, so the next `GetInstance` builds a
        /// fresh instance while the static card, listener and thread fields keep their values.
        /// </summary>
        private static SmartCardReaderOptimiced _Instance;
        /// <summary>
        /// Holds the last listener attached to a classic reader. It is replaced each time
        /// `StartDisconnectedCardHandler` attaches a new one.
        /// </summary>
        private static SmartCardDetachedInterface _DetachedInterface;
        /// <summary>
        /// Tracks at most one polling thread. `RestartGalvaroDetachedInterface` cancels the stored
        /// one before storing its replacement.
        /// </summary>
        private static GalvaroSmartCardDetachedInterface _GalvaroDetachedInterface;
        private const LogContext _context = LogContext.SmartCardReaderService;
        /// <summary>
        /// Resolved again on every access through a new `DBPathService`.
        /// </summary>
        private string DbPath => new DBPathService().GetDataBasePath();
        private SmartCardReaderOptimiced()
        {
            _Logic = new SmartCardReaderLogic();
        }
        /// <summary>
        /// Creates the instance on the first call, and again after `DisconectCard` has cleared the
        /// slot.
        /// </summary>
        public static SmartCardReaderOptimiced GetInstance()
        {
            if(_Instance == null)
            {
                _Instance = new SmartCardReaderOptimiced();
            }
            return _Instance;
        }
        /// <summary>
        /// With a card already held, it disconnects it and calls `GetConnectedCard` on that same
        /// model, which stays in the field. Otherwise it stores whatever the logic returns, which
        /// may be null. Being async void, callers cannot await the work, so failures only reach the
        /// log.
        /// </summary>
        public async void StartService()
        {
            try
            {
                if(_ConectedCard != null)
                {
                    await Task.Run(() =>
                    {
                        _Logic.DisconnectCard(_ConectedCard);
                    });
                    await Task.Run(() =>
                    {
                        _ConectedCard.GetConnectedCard();
                    });
                }
                else
                {
                    var connCard = await Task.Run(() =>
                    {
                        return _Logic.GetConnectedCard();
                    });
                    _ConectedCard = connCard;
                }
            }
            catch(Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in StartService", ex);
            }
        }
        /// <summary>
        /// Disconnects and forgets the held card, then clears the singleton. The listener, the
        /// polling thread and the detached flag are left as they are.
        /// </summary>
        public async void DisconectCard()
        {
            try
            {
                if(_ConectedCard != null)
                {
                    await Task.Run(() =>
                    {
                        _Logic.DisconnectCard(_ConectedCard);
                    });
                    _ConectedCard = null;
                }
                _Instance = null;
            }
            catch(Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DisconectCard", ex);
            }
        }
        /// <summary>
        /// Reports the model's `IsReaderConnected` flag without starting the reader. Gives false
        /// when no model can be obtained.
        /// </summary>
        public async Task<bool> IsReaderConnected()
        {
            var ret = false;
            try
            {
                if(_ConectedCard == null)
                {
                    var readerConnected = await Task.Run(() =>
                    {
                        return _Logic.GetConnectedCard();
                    });
                    _ConectedCard = readerConnected;
                }
                if(_ConectedCard != null)
                {
                    ret = _ConectedCard.IsReaderConnected;
                }
            }
            catch(Exception ex)
            {
                ret = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in IsReaderConnected", ex);
            }
            return ret;
        }
        /// <summary>
        /// Unlike `IsReaderConnected`, this starts the reader first. The card flag is read only if
        /// `StartReader` returns true; otherwise the result is false.
        /// </summary>
        public async Task<bool> IsCardConnected()
        {
            var ret = false;
            try
            {
                if(_ConectedCard == null)
                {
                    var readerConnected = await Task.Run(() =>
                    {
                        return _Logic.GetConnectedCard();
                    });
                    _ConectedCard = readerConnected;
                }
                if(_ConectedCard != null)
                {
                    var startReader = await Task.Run(() =>
                    {
                        return _ConectedCard.StartReader();
                    });
                    if(startReader)
                    {
                        ret = _ConectedCard.IsCardConnected;
                    }
                }
            }
            catch(Exception ex)
            {
                ret = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in IsCardConnected", ex);
            }
            return ret;
        }
        /// <summary>
        /// Checks `IsCardConnected` without calling `StartReader`, so it depends on the reader
        /// having been started by an earlier call. Gives null when no card is present.
        /// </summary>
        public async Task<SmartCardReadingResponse> ReadCard()
        {
            SmartCardReadingResponse ret = null;
            try
            {
                if(_ConectedCard == null)
                {
                    var readerConnected = await Task.Run(() =>
                    {
                        return _Logic.GetConnectedCard();
                    });
                    _ConectedCard = readerConnected;
                }
                if(_ConectedCard != null && _ConectedCard.IsCardConnected)
                {
                    ret = await Task.Run(() =>
                    {
                        // The lambda captures the static field itself, so the ref lets `ReadCard`
                        // swap the shared model for every later call.
                        return _Logic.ReadCard(ref _ConectedCard);
                    });
                }
            }
            catch(Exception ex)
            {
                ret = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ReadCard", ex);
            }
            return ret;
        }
        /// <summary>
        /// Follows the same start-then-check sequence as `IsCardConnected`, and only then reads the
        /// login data. Null otherwise.
        /// </summary>
        public async Task<CardLoginModel> GetCardLoginInfo()
        {
            CardLoginModel ret = null;
            try
            {
                if(_ConectedCard == null)
                {
                    var readerConnected = await Task.Run(() =>
                    {
                        return _Logic.GetConnectedCard();
                    });
                    _ConectedCard = readerConnected;
                }
                if(_ConectedCard != null)
                {
                    var startReader = await Task.Run(() =>
                    {
                        return _ConectedCard.StartReader();
                    });
                    if(startReader && _ConectedCard.IsCardConnected)
                    {
                        ret = await Task.Run(() =>
                        {
                            return _Logic.GetCardLoginInfo(ref _ConectedCard);
                        });
                    }
                }
            }
            catch(Exception ex)
            {
                ret = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetCardLoginInfo", ex);
            }
            return ret;
        }
        /// <summary>
        /// Resets the connection and arms removal detection. The fresh model is kept only in a
        /// local variable, so `_ConectedCard` is null afterwards until another method fills it.
        /// Returns true only when a reader is found connected and starts.
        /// </summary>
        public async Task<bool> StartDisconnectedCardHandler()
        {
            var ret = false;
            try
            {
                if(_ConectedCard != null)
                {
                    await Task.Run(() =>
                    {
                        _Logic.DisconnectCard(_ConectedCard);
                    });
                    _ConectedCard = null;
                }
                var connCard = await Task.Run(() =>
                {
                    return _Logic.GetConnectedCard();
                });
                var loginCard = connCard;
                // A null model on the first attempt skips both log messages and returns false.
                if(loginCard != null)
                {
                    // The first reader check comes after three seconds. If it fails, one new
                    // connection is tried 400 ms later, and only that second model decides the
                    // outcome.
                    await Task.Delay(3000);
                    if(!loginCard.IsReaderConnected)
                    {
                        await Task.Delay(400);
                        loginCard = await Task.Run(() =>
                        {
                            return _Logic.GetConnectedCard();
                        });
                    }
                    if(loginCard != null && loginCard.IsReaderConnected)
                    {
                        var startReader = await Task.Run(() =>
                        {
                            return loginCard.StartReader();
                        });
                        if(startReader)
                        {
                            // Enables the flag that both removal watchers test. It is set for
                            // every reader that starts, classic or not.
                            AppHelper.IsCardDetachedEnabled = true;
                            // Only classic readers get the state-change listener. The polling
                            // thread is created only in `RestartGalvaroDetachedInterface`.
                            if(loginCard.IsClasicReader)
                            {
                                _DetachedInterface = new SmartCardDetachedInterface();
                                loginCard._Reader.SetOnStateChangeListener(_DetachedInterface);
                            }
                            ret = true;
                        }
                        else
                        {
                            new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"imposible to startreader");
                        }
                    }
                    else
                    {
                        new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"reader not connected");
                    }
                }
            }
            catch(Exception ex)
            {
                ret = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in StartDisconnectedCardHandler", ex);
            }
            return ret;
        }
        /// <summary>
        /// Replaces the polling thread. `Cancel` only sets a flag, so the old thread stops at its
        /// next loop check, after its current five-second sleep and poll. The running thread also
        /// calls this itself when its hour is up.
        /// </summary>
        public void RestartGalvaroDetachedInterface(SCard smartCard, string readerName)
        {
            try
            {
                if(_GalvaroDetachedInterface != null)
                {
                    _GalvaroDetachedInterface.Cancel();
                    _GalvaroDetachedInterface = null;
                }
                new LogRepository(DbPath).SaveLog(_context, LogType.Debug, $"Restarting GalvaroSmartCardDetachedInterface");
                _GalvaroDetachedInterface = new GalvaroSmartCardDetachedInterface(smartCard, readerName);
                _GalvaroDetachedInterface.Start();
            }
            catch(Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RestartGalvaroDetachedInterface", e);
            }
        }
        /// <summary>
        /// Receives reader state callbacks. It raises the disconnect event when the third argument
        /// is 1 or 0, detection is enabled and an account is logged in; the first two arguments are
        /// not used.
        /// </summary>
        private class SmartCardDetachedInterface : Java.Lang.Object, Reader.IOnStateChangeListener
        {
            private string DbPath => new DBPathService().GetDataBasePath();
            public void OnStateChange(int p0, int state, int type)
            {
                var listOfStates = new int[] { 1, 0, 0 };
                if(listOfStates.Contains(type))
                {
                    if(AppHelper.IsCardDetachedEnabled && new LogedAccountRepository(DbPath).DeviceIsLoged())
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.SmartCardReaderService, LogType.Info, $"Driver card detached");
                        AppHelper.AppHelperHandler(new AppHelperHandlerModel(AppHelperHandlerEnum.DriverCardDisconnected));
                    }
                }
            }
        }
        /// <summary>
        /// Runs on its own Java thread and polls `IsConectedCard` every five seconds. A negative
        /// result, with detection enabled and an account logged in, raises
        /// `DriverCardDisconnected`.
        /// </summary>
        private class GalvaroSmartCardDetachedInterface : Java.Lang.Thread
        {
            private readonly SCard _SmartCard;
            private readonly string _ReaderName;
            /// <summary>
            /// Set from other threads through `Cancel`. The `Run` loop reads it once per pass.
            /// </summary>
            public bool IsCanceled = false;
            private string DbPath => new DBPathService().GetDataBasePath();
            public GalvaroSmartCardDetachedInterface(ConectedSmartCardModel smartCardModel)
            {
                _SmartCard = smartCardModel.GetGalvaroScard();
                _ReaderName = smartCardModel.GetGalvaroScardName();
            }
            public GalvaroSmartCardDetachedInterface(SCard smartCard, string readerName)
            {
                _SmartCard = smartCard;
                _ReaderName = readerName;
            }
            public override void Run()
            {
                try
                {
                    // Adds up the sleep time so the thread can retire itself after an hour.
                    TimeSpan totalTime = TimeSpan.FromSeconds(0);
                    new LogRepository(DbPath).SaveLog(LogContext.SmartCardReaderService, LogType.Info, $"Thread entra en run");
                    while(!IsCanceled)
                    {
                        if(_SmartCard != null)
                        {
                            // The sleep comes before each poll, so the first check happens five
                            // seconds after `Start`.
                            var _SleepMiliseconds = TimeSpan.FromSeconds(5);
                            Task.Delay(_SleepMiliseconds).Wait();
                            totalTime += _SleepMiliseconds;
                            var state = new SCardWraper().IsConectedCard(_SmartCard, _ReaderName);
                            // Every poll writes its result to the log at error level, whatever the
                            // value.
                            new LogRepository(DbPath).SaveLog(LogContext.SmartCardReaderService, LogType.Error, $"Reader state changed return: {state}");
                            // Fires on every negative poll, so while the card stays out the event
                            // repeats every five seconds.
                            if(state < 0 && AppHelper.IsCardDetachedEnabled && new LogedAccountRepository(DbPath).DeviceIsLoged())
                            {
                                new LogRepository(DbPath).SaveLog(LogContext.SmartCardReaderService, LogType.Info, $"Driver card detached");
                                AppHelper.AppHelperHandler(new AppHelperHandlerModel(AppHelperHandlerEnum.DriverCardDisconnected));
                            }
                            #region TEST 60 MIN
                            // Ends after more than 60 minutes, which is the 721st poll (721 × 5 s
                            // = 3605 s), or as soon as detection is off or no account is logged
                            // in. A fresh thread with the same card and reader name follows only
                            // when detection is still on and an account is still logged in.
                            if(totalTime.TotalMinutes > 60 || !AppHelper.IsCardDetachedEnabled || !new LogedAccountRepository(DbPath).DeviceIsLoged())
                            {
                                IsCanceled = true;
                                if(AppHelper.IsCardDetachedEnabled && new LogedAccountRepository(DbPath).DeviceIsLoged())
                                {
                                    // Goes through `GetInstance`, which builds a new singleton if
                                    // `DisconectCard` has cleared it.
                                    SmartCardReaderOptimiced.GetInstance().RestartGalvaroDetachedInterface(_SmartCard, _ReaderName);
                                }
                            }
                            #endregion
                        }
                    }
                }
                catch(Exception)
                {
                    new LogRepository(DbPath).SaveLog(LogContext.SmartCardReaderService, LogType.Error, $"Error en Run() de GalvaroSmartCardDetachedInterface");
                }
            }
            /// <summary>
            /// Does not interrupt a sleep in progress, so the loop can still run one more poll
            /// before it exits.
            /// </summary>
            public void Cancel()
            {
                new LogRepository(DbPath).SaveLog(LogContext.SmartCardReaderService, LogType.Debug, $"GalvaroSmartCardDetachedInterface canceled");
                IsCanceled = true;
            }
        }
    }
}
