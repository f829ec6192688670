// Stand-in for Xamarin.Essentials.AppInfo: the version of the program the host runs (its entry assembly).
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString
        {
            get
            {
                var version = (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version;
                return version == null ? "1.0" : version.ToString();
            }
        }
    }
}
