/*
 * Reads and writes SavedFilesModel rows in a SQLite database through sqlite-net. Each method takes
 * the shared dbController.DbLocker lock, opens its own connection on the static DbPath, runs one
 * operation and closes the connection before releasing the lock. Any exception is caught, logged
 * through a LogRepository on the same path, and turned into a neutral result: an empty list, zero
 * or false. The constructor must run before any method, because it is what sets DbPath.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Tables;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;


namespace MobileApi.SqLite.Repository
{
    public class SavedFilesRepository
    {
        /// <summary>
        /// DbPath is static, so building a second repository with another path moves every existing
        /// instance to that path too.
        /// </summary>
        public static string DbPath;
        public const LogContext _context = LogContext.SavedFilesRepository;
        public SavedFilesRepository(string dbPath)
        {
            DbPath = dbPath;
            // The new dbController is not kept; the call is made only for what its constructor
            // does with the path.
            new dbController(dbPath);
        }



        public List<SavedFilesModel> GetSavedFiles()
        {
            var files = new List<SavedFilesModel>();
            try
            {
                lock (dbController.DbLocker)
                {
                    // In sqlite-net, the second argument true stores DateTime values as ticks, and
                    // every method here opens its connections the same way.
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        var result = conn.Table<SavedFilesModel>().ToList();
                        if (result != null)
                        {
                            files = result;
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the caller gets a fresh empty list, which looks the same as an empty
                // table.
                new LogRepository(DbPath).SaveLog(LogContext.SavedFilesRepository, LogType.Error, "Error in GetSavedFiles", ex);
                files = new List<SavedFilesModel>();
            }
            return files;
        }

        public int GetSavedFilesCount()
        {
            var count = 0;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        var result = conn.Table<SavedFilesModel>();
                        if (result != null)
                        {
                            // Count on a sqlite-net table query is run as a SQL count, so rows are
                            // not loaded just to be counted.
                            count = result.Count();
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SavedFilesRepository, LogType.Error, "Error in GetSavedFiles", ex);
                // An error and an empty table both give zero.
                count = 0;
            }
            return count;
        }

        public bool DeleteFiles()
        {
            var result = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        // DeleteAll clears the whole table and reports true even when there were
                        // no rows to remove.
                        conn.DeleteAll<SavedFilesModel>();
                        result = true;
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SavedFilesRepository, LogType.Error, "Error in DeleteFiles", ex);
                result = false;
            }
            return result;
        }

        public bool DeleteFile(SavedFilesModel fileModel)
        {
            var result = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        // Only the Id of fileModel is matched, and the row read from the database
                        // is the one deleted. If no row has that Id, nothing is deleted and false
                        // is returned.
                        SavedFilesModel model = conn.Table<SavedFilesModel>().FirstOrDefault(x => x.Id == fileModel.Id);
                        if (model != null)
                        {
                            conn.Delete(model);
                            result = true;
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SavedFilesRepository, LogType.Error, "Error in DeleteFile", ex);
                result = false;
            }
            return result;
        }

        public bool SaveFile(SavedFilesModel fileModel)
        {
            var result = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        // If the insert throws, for example on a constraint conflict, the catch
                        // returns false and logs the error.
                        conn.Insert(fileModel);
                        result = true;
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SavedFilesRepository, LogType.Error, "Error in SaveFile", ex);
                result = false;
            }
            return result;
        }

        public bool SaveFiles(List<SavedFilesModel> filesList)
        {
            var result = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        // With runInTransaction set to true, all rows are inserted in one
                        // transaction. If any insert fails, none are kept and false is returned.
                        // An empty list inserts nothing and still returns true.
                        conn.InsertAll(filesList, true);
                        result = true;
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SavedFilesRepository, LogType.Error, "Error in SaveFiles", ex);
                result = false;
            }
            return result;
        }
    }
}
