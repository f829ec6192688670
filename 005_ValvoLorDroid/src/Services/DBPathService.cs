/*
 * Returns the full path of the app's database file in the personal folder; every repository in
 * these services opens its database through this path.
 */
using System;
using System.IO;
using ValvoLor.Services;

[assembly: Xamarin.Forms.Dependency(typeof(ValvoLor.Droid.Services.DBPathService))]
namespace ValvoLor.Droid.Services
{

    public class DBPathService : IPathService
    {
        public string GetDataBasePath()
        {
            string fileName = "NorleliaDB.db";

            var path = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            return Path.Combine(path, fileName);
        }
    }
}
