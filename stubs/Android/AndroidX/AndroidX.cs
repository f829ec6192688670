// Stand-in for AndroidX.Core.Content (ContextCompat, FileProvider) and Google.Android.Material.Snackbar.
using System;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckCallingOrSelfPermission(permission);
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>A content URI for a file of the app, under the provider's authority.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/" + Uri.EscapeDataString(file.AbsolutePath.TrimStart('/')).Replace("%2F", "/"));
    }
}

namespace Google.Android.Material.Snackbar
{
    public sealed class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        public const int LengthLong = 0;
        readonly string text;
        Snackbar(string text) { this.text = text; }
        public static Snackbar Make(global::Android.Views.View view, string text, int duration) => new Snackbar(text);
        public void Show() => global::Android.AndroidHost.Toast(text);
    }
}
