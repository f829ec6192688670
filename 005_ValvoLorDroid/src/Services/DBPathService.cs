using System;
using System.IO;
using ValvoLor.Services;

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
