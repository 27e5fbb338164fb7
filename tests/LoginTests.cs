/*
 * Drives LoginActivity on the device against a local SignInServer, which is started once for the
 * class on a free port with the users from users.json. The server address reaches the app through
 * the apiUrl preference, and the session comes back through the userData, keepUsername and
 * keepPassword preferences. LogIn launches the screen, types both fields and taps login. Tests
 * then check the screen reached, the toasts, the loading messages written to Shown, the network
 * icons, and whether a kept session skips the login.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using StandIn;
using Transfers.MobileDroid.Activities;
using Transfers.MobileDroid.Models;
using Xamarin.Essentials;
using Xunit;

namespace Transfers.Tests
{
    public class LoginTests : HostTest
    {
        static readonly string serverUrl = FreeUrl();
        /// <summary>
        /// Static initializers run in text order, so this field must stay below serverUrl, which it
        /// uses.
        /// </summary>
        static readonly SignInServer.Server server =
            new SignInServer.Server(serverUrl, Path.Combine(AppContext.BaseDirectory, "users.json"));

        void LogIn(string username, string password)
        {
            Device.Launch(typeof(LoginActivity));
            Device.Type("txtUsername", username);
            Device.Type("txtPassword", password);
            Device.Tap("btnLogin");
        }

        [Fact]
        public void RightCredentialsOpenTheMainMenuAndKeepTheSession()
        {
            Preferences.Set("apiUrl", serverUrl);
            Device.Profiles.Add(ConnectionProfile.WiFi);

            LogIn("driver", "driver123");

            // The camera permission is asked for during a successful login.
            Assert.Contains(Android.Manifest.Permission.Camera, Device.Granted);
            Assert.IsType<MainMenuActivity>(Device.Current);
            Assert.Contains("activity: LoginActivity", Shown.ToString());
            // Loading is shown and then hidden, on consecutive lines of output.
            Assert.Contains("loading: Please wait" + Environment.NewLine + "loading hidden", Shown.ToString());
            Assert.Contains("finished: LoginActivity", Shown.ToString());
            Assert.Empty(Device.Toasts);
            Assert.Equal("driver", Preferences.Get("keepUsername", null));
            Assert.Equal("driver123", Preferences.Get("keepPassword", null));
            // The session is kept as TokenDto JSON in the userData preference.
            var user = JsonConvert.DeserializeObject<TokenDto>(Preferences.Get("userData", null));
            Assert.Equal("Jan Kowalski", user.FullName);
            Assert.False(string.IsNullOrEmpty(user.Token));
            Assert.True(user.ExpiryDate > DateTime.Now);
        }

        [Theory]
        [InlineData("", "driver123", true, "up", "Username or password is empty")]
        [InlineData("driver", "driver123", false, "up", "Please check internet connection")]
        [InlineData("driver", "wrong", true, "up", "Incorrect login details. Please try again")]
        [InlineData("driver", "driver123", true, "down", "Request timeout. Check your internet connection")]
        [InlineData("driver", "driver123", true, "localhost:5080/", "Request timeout. Check your internet connection")]
        public void FailedLoginStaysOnTheLoginScreen(string username, string password, bool online, string server, string toast)
        {
            // The "down" case points at another free port where nothing listens.
            Preferences.Set("apiUrl", server == "up" ? serverUrl : server == "down" ? FreeUrl() : server);
            if (!online)
                Device.Access = NetworkAccess.None;

            LogIn(username, password);

            // Exactly one toast, the expected one, is shown.
            Assert.Equal(new[] { toast }, Device.Toasts);
            Assert.IsType<LoginActivity>(Device.Current);
            Assert.Null(Device.Loading);
            // A failed login stores no session.
            Assert.Null(Preferences.Get("userData", null));
        }

        [Theory]
        [InlineData(true, true, "rsz_wifi", "rsz_connection")]
        [InlineData(false, false, "rsz_wifi2", "rsz_no_connection")]
        public void IconsShowTheNetworkState(bool wifi, bool online, string wifiIcon, string internetIcon)
        {
            // The Wi-Fi icon follows the WiFi profile, and the internet icon follows the network
            // access.
            Device.Profiles.Clear();
            if (wifi)
                Device.Profiles.Add(ConnectionProfile.WiFi);
            Device.Access = online ? NetworkAccess.Internet : NetworkAccess.None;

            Device.Launch(typeof(LoginActivity));

            // With the trailing newline added, every line ends in one, so rsz_wifi cannot match
            // inside rsz_wifi2.
            var screen = Device.Screen() + Environment.NewLine;
            Assert.Contains("imgWifi ImageView " + wifiIcon + Environment.NewLine, screen);
            Assert.Contains("imgInternet ImageView " + internetIcon + Environment.NewLine, screen);
        }

        [Theory]
        [InlineData(8, typeof(MainMenuActivity))]
        [InlineData(-1, typeof(LoginActivity))]
        public void KeptSessionSkipsTheLoginUntilItExpires(int hoursLeft, Type screen)
        {
            // A session with 8 hours left opens the main menu; one that expired an hour ago stays
            // on the login screen.
            Preferences.Set("userData", JsonConvert.SerializeObject(new TokenDto { Token = "t", ExpiryDate = DateTime.Now.AddHours(hoursLeft) }));

            Device.Launch(typeof(LoginActivity));

            Assert.IsType(screen, Device.Current);
        }

        [Fact]
        public void BackDoesNothingOnTheLoginScreen()
        {
            var login = Device.Launch(typeof(LoginActivity));

            Device.Back();

            // Back neither finishes the login screen nor replaces it.
            Assert.Same(login, Device.Current);
        }
    }
}
