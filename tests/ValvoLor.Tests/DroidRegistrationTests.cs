using System;
using System.IO;
using Phone;
using ValvoLor.Droid;
using ValvoLor.Helpers;
using ValvoLor.Readers.Card;
using ValvoLor.Readers.Tacho;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace ValvoLor.Tests
{
    /// <summary>Once the phone has started MainActivity, the shared app's DependencyService and renderer lookups
    /// reach the Android project's implementations.</summary>
    [Collection("Phone")]
    public class DroidRegistrationTests
    {
        static PhoneHost StartedPhone()
        {
            PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "valvolor-droid-" + Guid.NewGuid().ToString("N")));
            var phone = new PhoneHost(new StringWriter());
            phone.Start(typeof(MainActivity));
            return phone;
        }

        [Fact]
        public void Start_EachServiceOfTheSharedApp_ResolvesToTheAndroidImplementation()
        {
            using var phone = StartedPhone();

            Assert.Equal("ValvoLor.Droid.Services.DBPathService", DependencyService.Get<IPathService>()?.GetType().FullName);
            Assert.Equal("ValvoLor.Droid.Services.SmartCardReaderService", DependencyService.Get<ICardReader>()?.GetType().FullName);
            Assert.Equal("ValvoLor.Droid.Services.TachoReadingService", DependencyService.Get<ITachoReader>()?.GetType().FullName);
            Assert.Equal("ValvoLor.Droid.Services.NotificationService", DependencyService.Get<INotificationService>()?.GetType().FullName);
            Assert.Equal("ValvoLor.Droid.Services.SharedActionsService", DependencyService.Get<ISharedActionsService>()?.GetType().FullName);
            Assert.Equal("ValvoLor.Droid.Services.TrackingService", DependencyService.Get<ITrackingService>()?.GetType().FullName);
            Assert.Equal("ValvoLor.Droid.Services.ChatServiceOptimizedInterfaze", DependencyService.Get<ChatServiceOptimizedInterface>()?.GetType().FullName);
            phone.Quit();
        }

        [Fact]
        public void Start_ChatEntryRenderer_RendersChatEntriesOnly()
        {
            using var phone = StartedPhone();

            Assert.Equal("ValvoLor.Droid.Helpers.ChatEntryRenderer", Registrar.Registered.GetHandlerType(typeof(ChatEntry))?.FullName);
            Assert.Equal("ValvoLor.Droid.Helpers.CustomEditorRenderer", Registrar.Registered.GetHandlerType(typeof(CustomEditor))?.FullName);
            Assert.NotEqual("ValvoLor.Droid.Helpers.ChatEntryRenderer", Registrar.Registered.GetHandlerType(typeof(Editor))?.FullName);
            phone.Quit();
        }
    }
}
