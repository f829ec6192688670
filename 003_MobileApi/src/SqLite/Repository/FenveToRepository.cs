/*
 * Keeps a SQLite table of pending FenveTos rows, each tagged with a FenveToType, and reports
 * whether given types are queued. Every method opens its own SQLiteConnection inside a lock on
 * dbController.DbLocker, so calls from different threads run one at a time against the file at the
 * static DbPath. Failures are caught, logged through LogRepository and turned into a neutral
 * result (false, null, an empty list or an empty string), so callers cannot tell an error from an
 * absent row. Saving ChangeDriver or ChangeVehicleAndDriver also calls
 * LogedAccountRepository.NotifyLogedOut, and LogTask and CountryChangeNotification rows carry an
 * extra date or description.
 */
using System;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Tables;
using SQLite;

namespace MobileApi.SqLite.Repository
{
    /// <summary>
    ///     Repository with data access methods
    /// </summary>
    public class FenveToRepository
    {
        /// <summary>
        /// Static, so every instance shares one path; constructing any repository with another path
        /// changes the file that all existing instances query.
        /// </summary>
        public static string DbPath;
        public const LogContext _context = LogContext.FenveToRepository;
        /// <summary>
        /// SaveTask uses this set to decide whether to call NotifyLogedOut, and HasLoginTasks
        /// checks for any of these types. DeleteLoginTasks lists the same two values separately, so
        /// both places must change together.
        /// </summary>
        private FenveToType[] logoutTasks = new FenveToType[] { FenveToType.ChangeDriver, FenveToType.ChangeVehicleAndDriver };

        public FenveToRepository(string dbPath)
        {
            DbPath = dbPath;
            dbController dbc = new dbController(dbPath);
        }

        public System.Collections.Generic.List<FenveToType> GetPendingTasks()
        {
            System.Collections.Generic.List<FenveToType> tasks = new System.Collections.Generic.List<FenveToType>();

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Enumerable.Select works over the table rows as they are read, and
                        // Distinct collapses repeats: three queued ChangeDriver rows and one
                        // LogTask row give a two-item list.
                        tasks = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(db.Table<FenveTos>(), x => x.TaskType)));
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in GetPendingTasks", ex);
                // A failed read gives callers the same empty list as an empty table.
                tasks = new System.Collections.Generic.List<FenveToType>();
            }
            return tasks;
        }

        public bool DeleteTask(FenveToType taskToDelete)
        {
            bool deleted = false;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Removes every row of that type, not just one. The result is true only
                        // when at least one row was removed, so deleting a type with nothing
                        // queued returns false, just as an error does.
                        deleted = db.Table<FenveTos>().Delete(x => x.TaskType == taskToDelete) > 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in DeleteTask", ex);
                deleted = false;
            }
            return deleted;
        }

        public bool DeleteTask(FenveToType[] tasksToDelete)
        {
            bool deleted = false;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Rows whose type appears anywhere in the array are removed in one call;
                        // an empty array matches nothing and gives false.
                        deleted = db.Table<FenveTos>().Delete(x => System.Linq.Enumerable.Contains(tasksToDelete, x.TaskType)) > 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in DeleteTask", ex);
                deleted = false;
            }
            return deleted;
        }

        public bool DeleteLoginTasks()
        {
            bool deleted = false;

            try
            {
                // Delegates to the array overload, which catches and logs its own failures, so
                // false here means either nothing was deleted or the delete failed.
                deleted = DeleteTask(new FenveToType[] 
                {
                    FenveToType.ChangeDriver,
                    FenveToType.ChangeVehicleAndDriver
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in DeleteLoginTasks", ex);
                deleted = false;
            }

            return deleted;
        }

        public bool SaveTask(FenveToType taskToAdd)
        {
            bool saved = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Insert returns the number of rows added, so one row gives true.
                        // Duplicates are not checked: saving the same type twice queues two rows,
                        // which GetPendingTasks later reports once.
                        saved = db.Insert(new FenveTos(taskToAdd)) > 0;
                        db.Close();
                    }
                    // Runs only after a successful insert and while the lock is still held, so the
                    // notification never fires for a row that failed to save; saving ChangeDriver
                    // notifies, saving LogTask does not.
                    if (saved && System.Linq.Enumerable.Contains(logoutTasks, taskToAdd))
                    {
                        LogedAccountRepository.NotifyLogedOut();
                    }

                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in SaveTask", ex);
                saved = false;
            }
            return saved;
        }

        public bool HasPendingTask(FenveToType task)
        {
            bool result = false;

            try
            {

                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Any stops at the first row whose type matches; an error is logged and
                        // reported as false, the same as no match.
                        result = System.Linq.Enumerable.Any(db.Table<FenveTos>(), x => x.TaskType == task);
                        db.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in HasPendingTask", ex);
                result = false;
            }

            return result;
        }

        public bool HasPendingTask(FenveToType[] tasks)
        {
            bool result = false;

            try
            {

                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // True if at least one row has a type present in the array; an empty array
                        // always yields false.
                        result = System.Linq.Enumerable.Any(db.Table<FenveTos>(), x => System.Linq.Enumerable.Contains(tasks, x.TaskType));
                        db.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in HasPendingTask", ex);
                result = false;
            }

            return result;
        }

        public bool HasLoginTasks()
        {
            return (HasPendingTask(logoutTasks));
        }

        public bool SaveLogTask()
        {
            bool saved = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // The execution date is midnight at the start of the next local day, so a
                        // call late one evening and a call just after midnight produce dates one
                        // day apart. Earlier LogTask rows are left in place.
                        saved = db.Insert(new FenveTos(FenveToType.LogTask, DateTime.Now.Date.AddDays(1))) > 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in SaveTask", ex);
                saved = false;
            }
            return saved;
        }

        public DateTime? GetLogTaskExecutionDate()
        {
            DateTime? executionDate = null;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Ordering by ExecutionDate descending picks the latest scheduled LogTask
                        // when several exist; null is returned if none exist or the read fails.
                        FenveTos lastLogtask = db.Table<FenveTos>().Where(x => x.TaskType == FenveToType.LogTask).OrderByDescending(x => x.ExecutionDate).FirstOrDefault();
                        db.Close();
                        if (lastLogtask != null)
                        {
                            executionDate = lastLogtask.ExecutionDate;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in GetPendingTasks", ex);
                executionDate = null;
            }
            return executionDate;
        }

        public bool HasCountryChangeNotification()
        {
            return HasPendingTask(FenveToType.CountryChangeNotification);
        }

        public bool SaveCountryChangeTask(string notiDesc)
        {
            bool saved = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // The description is stored on the row itself. An existing
                        // CountryChangeNotification row is not replaced, so several can
                        // accumulate.
                        saved = db.Insert(new FenveTos(FenveToType.CountryChangeNotification, notiDesc)) > 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in SaveTask", ex);
                saved = false;
            }
            return saved;
        }

        public string GetCountryChangeTaskNotificationDescription()
        {
            string notiDesc = string.Empty;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // No ordering is applied, so when several notification rows exist the
                        // description comes from whichever row the query returns first; an empty
                        // string stands for none found or a failed read.
                        FenveTos notiTask = db.Table<FenveTos>().Where(x => x.TaskType == FenveToType.CountryChangeNotification).FirstOrDefault();
                        db.Close();
                        if (notiTask != null)
                        {
                            notiDesc = notiTask.NotificationDescription;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.FenveToRepository, LogType.Error, "Error in GetPendingTasks", ex);
                notiDesc = string.Empty;
            }

            return notiDesc;
        }
    }
}
