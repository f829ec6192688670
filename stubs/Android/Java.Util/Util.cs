// Stand-in for Java.Util.UUID and Java.Util.Locale (Mono.Android).
using System;
using System.Globalization;
using Android.Runtime;

namespace Java.Util
{
    [Register("java/util/UUID", DoNotGenerateAcw = true)]
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => value.ToString();
    }

    [Register("java/util/Locale", DoNotGenerateAcw = true)]
    public sealed class Locale : Java.Lang.Object
    {
        internal readonly CultureInfo Culture;
        Locale(CultureInfo culture) { Culture = culture; }
        public static Locale Default => new Locale(CultureInfo.CurrentCulture);
        public override string ToString() => Culture.Name.Replace('-', '_');
    }
}
