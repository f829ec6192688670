// Stand-in for Rg.Plugins.Popup (package not served): Popup.Init, called by the Android project at start-up.
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        // The real one takes the Android Context; popups here live on PopupNavigation's own stack.
        public static void Init(object context)
        {
            IsInitialized = true;
        }
    }
}
