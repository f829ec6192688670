using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Phone;
using ValvoLor.Droid;
using Xunit;

namespace ValvoLor.Tests
{
    [CollectionDefinition("Phone", DisableParallelization = true)]
    public class PhoneCollection { }

    /// <summary>The start: the phone launches MainActivity as Android does; with nobody logged in the app goes from the
    /// LoadingPage to the LoginPage.</summary>
    [Collection("Phone")]
    public class StartTests
    {
        static PhoneHost NewPhone(StringWriter output)
        {
            PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "valvolor-start-" + Guid.NewGuid().ToString("N")));
            return new PhoneHost(output);
        }

        /// <summary>The screen once it shows the text; the app's permissions popup, shown until the permissions are held, is answered OK; not seen within 30 s, the test fails.</summary>
        static string WaitFor(PhoneHost phone, string text)
        {
            var clock = Stopwatch.StartNew();
            string screen;
            bool Seen() => screen.Contains(text) && !screen.Contains("| popup");
            do {
                screen = phone.ShowScreen();
                var ok = Regex.Match(screen, @"\[(\d+)\] tap: OK");
                if (screen.Contains("| popup PopUpView") && ok.Success) phone.Execute("tap " + ok.Groups[1].Value);
            }
            while (!Seen() && phone.Crash == null && clock.Elapsed < TimeSpan.FromSeconds(30));
            Assert.Null(phone.Crash);
            Assert.True(Seen(), $"{text} not seen within 30 s on:\n{screen}");
            return screen;
        }

        [Fact]
        public void Start_NobodyLoggedIn_ShowsLoginPageWithItsFields()
        {
            var output = new StringWriter();
            using var phone = NewPhone(output);

            phone.Start(typeof(MainActivity));
            var screen = WaitFor(phone, "LoginPage");

            Assert.Null(phone.Crash);
            Assert.Contains("CustomNoLogedPage > LoginPage", screen);
            Assert.Equal(3, Regex.Matches(screen, @"\] entry: ").Count);
            Assert.False(phone.Execute("quit"));
            Assert.Null(phone.Activity);
        }

        [Fact]
        public void Back_OnTheFirstLoginPage_ClosesTheApp()
        {
            var output = new StringWriter();
            using var phone = NewPhone(output);
            phone.Start(typeof(MainActivity));
            WaitFor(phone, "LoginPage");

            phone.Execute("back");

            Assert.Null(phone.Activity);
            Assert.StartsWith("== home screen", phone.ShowScreen());
        }
    }
}
