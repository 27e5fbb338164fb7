using Android.App;
using AndroidX.AppCompat.App;

namespace Transfers.MobileDroid.Activities.Transfer
{
    /// <summary>
    /// The screen that the camera's manual button opens; the intent's "manualType" tells which job opened it.
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar")]
    public class ScannedIdentyfierActivity : AppCompatActivity
    {
    }
}
