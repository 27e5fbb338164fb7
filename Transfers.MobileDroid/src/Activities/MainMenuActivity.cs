using Android.App;
using AndroidX.AppCompat.App;

namespace Transfers.MobileDroid.Activities
{
    /// <summary>
    /// The screen that a login leads to.
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar")]
    public class MainMenuActivity : AppCompatActivity
    {
    }
}
