// The stand-in host's driver: what the phone and its user do (launching, permission answers, camera,
// location and network state), what was shown (toasts, dialog, loading text) and the data folder.
// Only the tests and the launcher use it; the app sees the Android, AndroidX and Xamarin.Essentials names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;

namespace StandIn
{
    public static class Device
    {
        public class CameraSpec
        {
            public CameraFacing Facing;
            public int Orientation;
            public List<(int Width, int Height)> PreviewSizes = new List<(int, int)> { (1920, 1080), (1280, 720), (640, 480) };
            public List<(int Width, int Height)> PictureSizes = new List<(int, int)> { (4000, 3000), (1920, 1080), (1280, 720) };
            public List<string> FocusModes = new List<string> { "auto", "continuous-picture" };
            public List<string> ColorEffects = new List<string> { "none", "mono", "negative" };
            public bool Open { get; internal set; }
            public Camera.Parameters Parameters { get; internal set; }
        }

        public const int ScreenWidth = 1080, ScreenHeight = 1920;
        internal static readonly object UiLock = new object();
        static readonly List<Activity> stack = new List<Activity>();
        static int pending;
        internal static readonly HashSet<string> deniedBefore = new HashSet<string>();

        public static TextWriter Out { get; set; } = Console.Out;
        public static string DataFolder { get; private set; }
        public static HashSet<string> Granted { get; } = new HashSet<string>();
        public static HashSet<string> Refused { get; } = new HashSet<string>();
        public static List<string> Toasts { get; } = new List<string>();
        public static AlertDialog Dialog { get; internal set; }
        public static string Loading { get; internal set; }
        public static Activity Current { get { lock (UiLock) return stack.LastOrDefault(); } }
        public static NetworkAccess Access { get; set; }
        public static List<ConnectionProfile> Profiles { get; } = new List<ConnectionProfile>();
        public static Location Fix { get; set; }
        public static bool LocationSupported { get; set; }
        public static GeolocationRequest LastLocationRequest { get; internal set; }
        public static List<CameraSpec> Cameras { get; } = new List<CameraSpec>();
        public static HashSet<string> Features { get; } = new HashSet<string>();

        public static void Reset(string dataFolder = null)
        {
            WaitIdle();
            lock (UiLock) stack.Clear();
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("standin-").FullName;
            Directory.CreateDirectory(DataFolder);
            Granted.Clear(); Refused.Clear(); deniedBefore.Clear(); Toasts.Clear();
            Dialog = null; Loading = null; Fix = null; LastLocationRequest = null;
            LocationSupported = true;
            var up = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToList();
            Access = up.Any() ? NetworkAccess.Internet : NetworkAccess.None;
            Profiles.Clear();
            Profiles.AddRange(up.Select(n => n.NetworkInterfaceType switch
            {
                NetworkInterfaceType.Wireless80211 => ConnectionProfile.WiFi,
                NetworkInterfaceType.Ethernet => ConnectionProfile.Ethernet,
                _ => ConnectionProfile.Unknown
            }).Distinct());
            Cameras.Clear();
            Cameras.Add(new CameraSpec { Facing = CameraFacing.Back, Orientation = 90 });
            Cameras.Add(new CameraSpec { Facing = CameraFacing.Front, Orientation = 270,
                PictureSizes = new List<(int, int)> { (1280, 720), (640, 480) }, FocusModes = new List<string> { "fixed" } });
            Features.Clear();
            Features.UnionWith(new[] { PackageManager.FeatureCamera, PackageManager.FeatureCameraFront, PackageManager.FeatureCameraFlash });
        }

        internal static void Show(string what)
        {
            lock (Out) Out.WriteLine(what);
        }

        // User actions and posted work run on the UI scheduler; WaitIdle waits until none is left.
        sealed class UiContext : SynchronizationContext
        {
            public override void OperationStarted() => Interlocked.Increment(ref pending);
            public override void OperationCompleted() => Interlocked.Decrement(ref pending);
            public override void Post(SendOrPostCallback d, object state)
            {
                OperationStarted();
                ThreadPool.QueueUserWorkItem(_ => Work(() => d(state)));
            }
        }

        /// <summary>
        /// Unlike Android, which runs UI work on one main thread in the order it was posted, each
        /// queued task here runs on a thread-pool thread, so posted actions are serialized only by
        /// UiLock and are not kept in posting order.
        /// </summary>
        sealed class UiScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task)
            {
                Interlocked.Increment(ref pending);
                ThreadPool.QueueUserWorkItem(_ => Work(() => TryExecuteTask(task)));
            }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
            protected override IEnumerable<Task> GetScheduledTasks() => Enumerable.Empty<Task>();
        }

        static readonly UiContext context = new UiContext();
        static readonly UiScheduler scheduler = new UiScheduler();

        static void Work(Action action)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine("Uncaught: " + e); }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(null);
                Interlocked.Decrement(ref pending);
            }
        }

        internal static Task Post(Action action) =>
            Task.Factory.StartNew(() => { lock (UiLock) action(); }, CancellationToken.None, TaskCreationOptions.None, scheduler);

        public static void Run(Action action)
        {
            var task = Post(action);
            WaitIdle();
            task.GetAwaiter().GetResult();
        }

        public static void WaitIdle(int timeoutSeconds = 60)
        {
            var end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (Volatile.Read(ref pending) > 0)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The app is still busy");
                Thread.Sleep(5);
            }
        }

        public static Activity Launch(System.Type activityType)
        {
            Activity launched = null;
            Run(() => launched = Start(null, new Intent(Application.Context, activityType), -1));
            return launched;
        }

        public static void Back() => Run(() => Current?.OnBackPressed());

        public static void Tap(string target)
        {
            var view = Find<View>(target);
            var button = Dialog?.buttons.FirstOrDefault(b => b.Text == target);
            if (view == null && button?.Text == null)
                throw new ArgumentException("Nothing to tap: " + target);
            Run(() =>
            {
                if (view != null)
                    view.PerformClick();
                else
                {
                    var dialog = Dialog;
                    button.Value.Handler?.Invoke(dialog, new DialogClickEventArgs(button.Value.Which));
                    dialog.Dismiss();
                }
            });
        }

        public static void Type(string viewId, string text)
        {
            var field = Find<EditText>(viewId) ?? throw new ArgumentException("No text field " + viewId);
            Run(() => field.Text = text);
        }

        public static T Find<T>(string viewId) where T : View
        {
            var id = ResourceId("Id", viewId);
            return id == null ? null : Current?.FindViewById<T>(id.Value);
        }

        // The screen: the activity, then each view's id, kind and text or image.
        public static string Screen()
        {
            var activity = Current;
            if (activity == null)
                return "(no activity)";
            var lines = new List<string> { "[" + activity.GetType().Name + "]" };
            void Walk(View view, string indent)
            {
                if (view.Visibility == ViewStates.Gone)
                    return;
                var id = ResourceName("Id", view.Id) ?? "-";
                var what = view is TextView t ? "\"" + t.Text + "\"" : view is ImageView i ? ResourceName("Drawable", i.imageResource) ?? "" : "";
                lines.Add($"{indent}{id} {view.GetType().Name} {what}".TrimEnd());
                if (view is ViewGroup group)
                    for (int n = 0; n < group.ChildCount; n++)
                        Walk(group.GetChildAt(n), indent + "  ");
            }
            if (activity.content != null)
                Walk(activity.content, "  ");
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// The old activity is paused and the new one is created and resumed before Start returns,
        /// whereas Android's startActivity returns at once and runs the new activity's lifecycle
        /// later.
        /// </summary>
        internal static Activity Start(Activity from, Intent intent, int requestCode)
        {
            lock (UiLock)
            {
                if (Current is { resumed: true } top)
                    Pause(top);
                var activity = (Activity)Activator.CreateInstance(intent.component);
                activity.Intent = intent;
                if (requestCode >= 0)
                    (activity.requester, activity.requestCode) = (from, requestCode);
                stack.Add(activity);
                Show("activity: " + activity.GetType().Name);
                activity.Create();
                if (!activity.finished && Current == activity)
                    Resume(activity);
                return activity;
            }
        }

        // Every activity is full screen, so a paused one is hidden and its surfaces are destroyed.
        static void Pause(Activity activity)
        {
            activity.resumed = false;
            activity.Pause();
            foreach (var surface in Views<SurfaceView>(activity.content))
                foreach (var callback in surface.holder.callbacks.ToList())
                    callback.SurfaceDestroyed(surface.holder);
        }

        static void Resume(Activity activity)
        {
            activity.resumed = true;
            activity.Resume();
            foreach (var surface in Views<SurfaceView>(activity.content))
                foreach (var callback in surface.holder.callbacks.ToList())
                {
                    callback.SurfaceCreated(surface.holder);
                    // The surface is always reported at the full 1080 by 1920 screen, whatever
                    // size or layout the view has, unlike Android, which reports the surface's
                    // actual size.
                    callback.SurfaceChanged(surface.holder, Android.Graphics.Format.Rgba8888, ScreenWidth, ScreenHeight);
                }
        }

        /// <summary>
        /// The activity is paused, destroyed and its result delivered before Finish returns,
        /// whereas Android's finish only requests this and runs those callbacks later.
        /// </summary>
        internal static void Finish(Activity activity)
        {
            lock (UiLock)
            {
                if (activity.finished)
                    return;
                activity.finished = true;
                bool top = Current == activity;
                if (top && activity.resumed)
                    Pause(activity);
                stack.Remove(activity);
                activity.Destroy();
                Show("finished: " + activity.GetType().Name);
                if (activity.requester != null && stack.Contains(activity.requester))
                    activity.requester.DeliverResult(activity.requestCode, activity.resultCode, activity.resultData);
                if (top && Current != null && !Current.resumed)
                    Resume(Current);
            }
        }

        // The user's answer to a permission request: granted unless a test refuses it.
        internal static bool Answer(string permission)
        {
            if (Refused.Contains(permission))
            {
                deniedBefore.Add(permission);
                return false;
            }
            Granted.Add(permission);
            return true;
        }

        static IEnumerable<T> Views<T>(View view) where T : View
        {
            if (view is T match)
                yield return match;
            if (view is ViewGroup group)
                for (int n = 0; n < group.ChildCount; n++)
                    foreach (var child in Views<T>(group.GetChildAt(n)))
                        yield return child;
        }

        // The app's generated Resource class, found among the loaded assemblies.
        static System.Type ResourceClass(string kind) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return System.Type.EmptyTypes; } })
            .Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource")
            .FirstOrDefault();

        internal static int? ResourceId(string kind, string name) =>
            (int?)ResourceClass(kind)?.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);

        internal static string ResourceName(string kind, int id) => id == 0 ? null :
            ResourceClass(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
    }
}
