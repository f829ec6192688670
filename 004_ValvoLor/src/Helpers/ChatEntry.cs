/*
 * Subclasses Editor without adding any members, so it behaves exactly as Editor.
 */
using Xamarin.Forms;
#pragma warning disable CS8618

namespace ValvoLor.Helpers
{
    public class ChatEntry : Editor
    {
    }
}
