// Stand-in for the Android phone that runs the app: starts the app's MainActivity as the launcher does and lets a
// person or a script use it from the console (commands on stdin, one a line; "help" lists them).
// Settings: --home DIR or PHONE_HOME (the phone's data folder: the app's database and files; default
// ~/.valvolor-phone), FLEET_SERVICE_URL (read by the app: the fleet server it talks to). The app's debug log goes to
// logcat.txt in the home folder.
using System;
using System.IO;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string home = Environment.GetEnvironmentVariable("PHONE_HOME");
            for (int n = 0; n + 1 < args.Length; n++)
                if (args[n] == "--home") home = args[n + 1];
            PhoneHost.SetHome(home ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".valvolor-phone"));
            Android.Util.Log.Output = TextWriter.Synchronized(new StreamWriter(Path.Combine(Android.AndroidHost.DataDirectory, "logcat.txt"), true) { AutoFlush = true });

            int code;
            using (var phone = new PhoneHost(Console.Out)) {
                PhoneHost.DeviceCommands["bt"] = VehicleUnit.VehicleUnitStandIn.Command;
                phone.Start(typeof(ValvoLor.Droid.MainActivity));
                while (phone.Crash == null && phone.Execute(Console.ReadLine())) { }
                code = phone.Crash == null ? 0 : 1;
            }
            // the app's process ends with the phone (its services' threads with it)
            Environment.Exit(code);
            return code;
        }
    }
}
