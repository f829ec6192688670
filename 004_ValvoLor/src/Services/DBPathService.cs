/*
 * Resolves the database file path through the platform's IPathService.
 */
using ValvoLor.Services;
using Xamarin.Forms;

namespace ValvoLor.Services
{
    public class DBPathService
    {
        public string GetDBPath()
        {
            return DependencyService.Get<IPathService>().GetDataBasePath();
        }
    }
}
