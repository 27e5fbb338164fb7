// Stand-in for Mono.Android's Android.Views: a view tree built from Resources/layout/<name>.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using StandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024 }
    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
    public enum SurfaceType { PushBuffers = 3 }

    public class View : Java.Lang.Object
    {
        IOnClickListener onClickListener;

        public View(Context context) { }

        public virtual int Id { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        // Nothing is measured or laid out on the host.
        public int Width => 0;
        public int Height => 0;

        public event EventHandler Click;
        public virtual void SetOnClickListener(IOnClickListener l) => onClickListener = l;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            onClickListener?.OnClick(this);
            return Click != null || onClickListener != null;
        }

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        // Views may only be changed on the UI thread, which on the host is whoever holds the UI lock.
        internal static void CheckThread()
        {
            if (!System.Threading.Monitor.IsEntered(Device.UiLock))
                throw new Android.Util.AndroidRuntimeException("Only the original thread that created a view hierarchy can touch its views.");
        }
        internal virtual View Find(int id) => Id == id ? this : null;

        public interface IOnClickListener
        {
            void OnClick(View v);
        }
    }

    public abstract class ViewGroup : View
    {
        internal readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];
        public virtual void AddView(View child) => children.Add(child);
        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source.Width, source.Height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) =>
                (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
        }
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);
        void RemoveCallback(ISurfaceHolderCallback callback);
        void SetType(SurfaceType type);
    }

    public class SurfaceView : View
    {
        internal sealed class SurfaceHolder : ISurfaceHolder
        {
            internal readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();
            public void AddCallback(ISurfaceHolderCallback callback) { if (!callbacks.Contains(callback)) callbacks.Add(callback); }
            public void RemoveCallback(ISurfaceHolderCallback callback) => callbacks.Remove(callback);
            public void SetType(SurfaceType type) { }
        }

        internal readonly SurfaceHolder holder = new SurfaceHolder();
        public SurfaceView(Context context) : base(context) { }
        public ISurfaceHolder Holder => holder;
    }

    public class Window : Java.Lang.Object
    {
        internal WindowManagerFlags flags;
        public void AddFlags(WindowManagerFlags flags) => this.flags |= flags;
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Always Rotation0 in this stub, unlike Android, which reports the screen's current
        /// rotation.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    sealed class DisplayWindowManager : IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class LayoutInflater : Java.Lang.Object
    {
        const string Ns = "{http://schemas.android.com/apk/res/android}";
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = Device.ResourceName("Layout", resource) ?? throw new ArgumentException("No layout " + resource);
            // Layouts are read as XML files from a Resources/layout folder next to the app, not
            // from compiled resources as on Android.
            var xml = XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml"));
            var view = Build(xml.Root, root);
            // When the view is attached, Android's Inflate returns the root, but this stub returns
            // the inflated view itself.
            if (attachToRoot)
                root.AddView(view);
            return view;
        }

        View Build(XElement element, ViewGroup parent)
        {
            // Only the tag's simple name is matched, and only against this stub's own
            // Android.Widget and Android.Views types, so a tag naming a custom or unknown view
            // class throws here, where Android would create that class.
            var type = typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName
                && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views"));
            var view = (View)Activator.CreateInstance(type, context);
            string Attr(string name) => (string)element.Attribute(Ns + name);
            if (Attr("id") is string id)
                view.Id = Device.ResourceId("Id", id.Substring(id.IndexOf('/') + 1)) ?? 0;
            if (view is TextView text)
                text.Text = Attr("text");
            if (view is ImageView image && Attr("src") is string src)
                image.SetImageResource(Device.ResourceId("Drawable", src.Substring(src.IndexOf('/') + 1)) ?? 0);
            view.Visibility = Attr("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            int width = Size(Attr("layout_width")), height = Size(Attr("layout_height"));
            view.LayoutParameters = parent is FrameLayout ? new FrameLayout.LayoutParams(width, height) : new ViewGroup.LayoutParams(width, height);
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(child, group));
            return view;
        }

        /// <summary>
        /// A dp size is multiplied by the density and then truncated, whereas Android rounds it to
        /// the nearest pixel.
        /// </summary>
        int Size(string value) => value switch
        {
            null or "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            _ when value.EndsWith("dp") => (int)(float.Parse(value[..^2]) * context.Resources.DisplayMetrics.Density),
            _ => int.Parse(value.TrimEnd('p', 'x'))
        };
    }
}
