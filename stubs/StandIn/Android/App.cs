// Stand-in for Mono.Android's Android.App: activities run on the host in StandIn.Device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using StandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        internal bool resumed, finished;
        internal Activity requester;
        internal int requestCode;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal View content;

        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager { get; } = new DisplayWindowManager();
        public ScreenOrientation RequestedOrientation { get; set; }

        /// <summary>
        /// In this stub the base OnCreate does nothing and checks nothing, while Android throws
        /// SuperNotCalledException when an override skips base.OnCreate.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();

        internal void Create() => OnCreate(null);
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Destroy() => OnDestroy();
        internal void DeliverResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);

        public virtual void SetContentView(int layoutResID) => content = LayoutInflater.From(this).Inflate(layoutResID, null);
        public T FindViewById<T>(int id) where T : View => content?.FindViewById<T>(id);
        /// <summary>
        /// Returns false once content is set, where Android throws AndroidRuntimeException for a
        /// feature requested after SetContentView. The feature itself is ignored.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => content == null;
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void StartActivity(Intent intent) => Device.Start(this, intent, -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Start(this, intent, requestCode);
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) => (this.resultCode, resultData) = (resultCode, data);
        public virtual void Finish() => Device.Finish(this);
        /// <summary>
        /// Runs the action at once on the calling thread, under Device.UiLock. Android instead
        /// posts the action to the UI thread when it is called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) { lock (Device.UiLock) action(); }
    }

    public class Dialog : Java.Lang.Object
    {
        internal string title;
        public void SetTitle(string title) => this.title = title;
        public void Show() { Device.Dialog = this as AlertDialog; Device.Show("dialog: " + this); }
        public void Dismiss() { if (Device.Dialog == this) Device.Dialog = null; }
    }

    public class AlertDialog : Dialog
    {
        internal string message;
        internal readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> buttons =
            new List<(string, int, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) { }

        public void SetMessage(string message) => this.message = message;

        [Obsolete]
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => buttons.Add((text, -1, handler));

        public override string ToString() => $"{title} / {message} [{string.Join(" | ", buttons.ConvertAll(b => b.Text))}]";

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add((text, -1, handler)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add((text, -3, handler)); return this; }
            /// <summary>
            /// Gives back the same dialog on every call, and Show reuses it too, where Android's
            /// Builder makes a new dialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}
