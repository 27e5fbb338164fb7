// Stand-in for Acr.UserDialogs: the loading text is shown through StandIn.Device.
using Android.App;
using StandIn;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        sealed class HostDialogs : IUserDialogs
        {
            public void ShowLoading(string title = null, MaskType? maskType = null)
            {
                Device.Loading = title ?? "";
                Device.Show("loading: " + title);
            }

            public void HideLoading()
            {
                Device.Loading = null;
                Device.Show("loading hidden");
            }
        }

        public static IUserDialogs Instance { get; private set; }
        /// <summary>
        /// The activity is ignored here, while the library's Init uses it to keep track of the
        /// current activity.
        /// </summary>
        public static void Init(Activity activity) => Instance = new HostDialogs();
    }
}
