/*
 * Runs the app's launch screen. It sets up dialogs, Xamarin.Essentials and elmah.io error logging,
 * may ask for camera access, and shows Wi-Fi and internet status icons. It then either skips
 * straight to MainMenuActivity when a stored user has not expired, or waits for the login button.
 * A click checks connectivity and the fields, shows a loading dialog and runs TryLogin on a
 * background task, which calls API.Login and stores the result through LocalVars. UI changes made
 * from tasks go through RunOnUiThread.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using Android.Util;
using Android.Content;
using Android.Widget;
using Android.Runtime;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Transfers.MobileDroid.Models;
using Android.Graphics;
using Newtonsoft.Json.Linq;
using Elmah.Io.Xamarin;
using System.Net;
using Android.Views;

namespace Transfers.MobileDroid.Activities
{
    /// <summary>
    /// MainLauncher makes this the activity opened from the launcher icon, and the screen is locked
    /// to portrait.
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : AppCompatActivity
    {

        /// <summary>
        /// These view fields are filled by FindViewById in OnCreate; CheckInternet and TryLogin
        /// read them, so both must run only after those lookups.
        /// </summary>
        EditText txtUsername;
        EditText txtPassword;
        Button btnLogin;
        ImageView imgWifi;
        ImageView imgInternet;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.activity_login);
            // A failure in any setup step is logged through LocalVars.LogError instead of
            // crashing, but every later step, including wiring the login click, is then skipped.
            try
            {
                UserDialogs.Init(this);

                Xamarin.Essentials.Platform.Init(this, savedInstanceState);

                // The Version reported with each logged error is taken from
                // LocalVars.GetDeviceInfo.
                var elmahIoOptions = new ElmahIoXamarinOptions
                {
                    ApiKey = "YOUR_ELMAH_IO_API_KEY",
                    LogId = new Guid("00000000-0000-0000-0000-000000000000"),
                    Version = LocalVars.GetDeviceInfo()
                };


                ElmahIoXamarin.Init(elmahIoOptions);
                // The request code is only passed along; OnRequestPermissionsResult forwards
                // whatever code comes back without checking it.
                int REQUEST_CODE_PERMISSION = 0;

                // check camera
                var cameraPermission = ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Camera);
                // The request is made only when the camera is not granted and the system reports
                // that no rationale should be shown.
                if (cameraPermission != (int)Permission.Granted
                    && !ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.Camera))
                {
                    ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.Camera }, REQUEST_CODE_PERMISSION);
                }
                btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
                txtUsername = FindViewById<EditText>(Resource.Id.txtUsername);
                txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
                imgWifi = FindViewById<ImageView>(Resource.Id.imgWifi);
                imgInternet = FindViewById<ImageView>(Resource.Id.imgInternet);

                // The task only posts CheckInternet back to the UI thread, since it changes
                // ImageViews, so the icon check runs after OnCreate returns.
                var task = new Task(() =>
                {
                    RunOnUiThread(() => CheckInternet());
                });

                task.Start();
                var user = LocalVars.GetUserData();
                // A saved user is reused only while ExpiryDate is at or after the current local
                // time; Finish drops this screen so the main menu is not stacked above it.
                if (user != null && user.ExpiryDate >= DateTime.Now)
                {
                    StartActivity(typeof(MainMenuActivity));
                    Finish();
                }

                btnLogin.Click += (sender, args) =>
                {
                    // Connectivity is checked before the fields, so an offline user sees the
                    // connection message even with empty fields.
                    if (!NetworkHelper.isConnected())
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "Please check internet connection", ToastLength.Long).Show();
                        });
                        return;
                    }
                    // Only null or empty text is rejected; a whitespace-only entry passes and
                    // becomes an empty string after Trim in TryLogin.
                    if (string.IsNullOrEmpty(txtUsername.Text) || string.IsNullOrEmpty(txtPassword.Text))
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "Username or password is empty", ToastLength.Long).Show();
                        });
                        return;
                    }

                    RunOnUiThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading("Please wait");
                    });
                    // TryLogin runs off the click so the handler returns at once; the loading
                    // dialog stays until TryLogin hides it.
                    var t = new Task(() =>
                    {
                        TryLogin();
                    });


                    t.Start();
                };


            }
            catch (Exception e)
            {
                LocalVars.LogError("Error: " + e.Message, "onCreate LoginActivity");
            }


        }

        /// <summary>
        /// Every outcome hides the loader. A response with a token saves data and opens the menu;
        /// an OK response without a token, a timeout status, or a thrown exception shows the
        /// timeout toast; any other failure shows the incorrect-login toast.
        /// </summary>
        private async void TryLogin()
        {
            try
            {
                

                var api = new API();
                var query = new { username = txtUsername.Text.Trim(), password = txtPassword.Text.Trim(), deviceInfo = true };

                var result = await api.Login(query);


                if (result.isOK)
                {
                    RunOnUiThread(() =>
                    {
                        UserDialogs.Instance.HideLoading();
                    });
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<TokenDto>(result.Content);
                    // An OK status alone is not enough; the body must deserialize to a TokenDto
                    // whose Token is non-empty.
                    if(data!=null && !string.IsNullOrEmpty(data.Token))
                    {

                        LocalVars.AddData("keepUsername", txtUsername.Text.Trim());
                        LocalVars.AddData("keepPassword", txtPassword.Text.Trim());
                        // The whole response body is stored, not just the token.
                        LocalVars.AddData("userData", result.Content);
                        StartActivity(typeof(MainMenuActivity));
                        Finish();

                        

                    }
                    else
                    {
                        // The breadcrumb keeps the unexpected body so it appears with later
                        // elmah.io error reports.
                        ElmahIoXamarin.AddBreadcrumb("Response from login: " + result.Content, DateTime.Now, "Information", nameof(this.TryLogin));

                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "Request timeout. Check your internet connection", ToastLength.Short).Show();
                        });
                    }

                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        UserDialogs.Instance.HideLoading();
                    });
                    // The status is compared as text with the enum name "RequestTimeout", so this
                    // branch matches only when API.Login reports the status in that exact form.
                    if (result.StatusCode == HttpStatusCode.RequestTimeout.ToString())
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "Request timeout. Check your internet connection", ToastLength.Short).Show();
                        });
                        return;
                    }

                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "Incorrect login details. Please try again", ToastLength.Short).Show();
                    });



                }
            }
            catch (Exception e)
            {
                LocalVars.LogError("Error: " + e.Message, "TryLogin LoginActivity");
                RunOnUiThread(() =>
                {
                    UserDialogs.Instance.HideLoading();
                    Toast.MakeText(this, "Request timeout. Check your internet connection", ToastLength.Short).Show();
                });
            }
        }

        /// <summary>
        /// Both icons are first reset to their offline images and then upgraded independently, so
        /// the Wi-Fi icon can show connected while the internet icon does not; it must run on the
        /// UI thread.
        /// </summary>
        public void CheckInternet()
        {
            imgWifi.SetImageResource(Resource.Drawable.rsz_wifi2);
            imgInternet.SetImageResource(Resource.Drawable.rsz_no_connection);


            if (NetworkHelper.isWiFi())
            {
                imgWifi.SetImageResource(Resource.Drawable.rsz_wifi);
            }

            if (NetworkHelper.isConnected())
            {
                imgInternet.SetImageResource(Resource.Drawable.rsz_connection);
            }


        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results are forwarded to Xamarin.Essentials so its own permission requests can
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        /// <summary>
        /// The empty override makes Back do nothing on this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            // annul back button
        }
    }
}
