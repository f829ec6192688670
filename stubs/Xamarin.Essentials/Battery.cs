// Stand-in for Xamarin.Essentials.Battery: the charge of this machine's battery (power_supply), 1.0 when it runs
// on mains only.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class Battery
    {
        const string PowerSupplyPath = "/sys/class/power_supply";

        public static double ChargeLevel
        {
            get
            {
                try
                {
                    if (Directory.Exists(PowerSupplyPath))
                    {
                        var capacity = Directory.GetDirectories(PowerSupplyPath)
                            .Select(x => Path.Combine(x, "capacity"))
                            .FirstOrDefault(File.Exists);
                        if (capacity != null)
                            return double.Parse(File.ReadAllText(capacity).Trim(), CultureInfo.InvariantCulture) / 100.0;
                    }
                }
                catch (Exception)
                {
                }
                return 1.0;
            }
        }
    }
}
