// Stand-in for Mono.Android's Android.Widget: widgets keep their state; Toast is shown through StandIn.Device.
using System;
using Android.Content;
using Android.Views;
using StandIn;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration and context are ignored in this stub.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public virtual void Show()
        {
            lock (Device.Toasts) Device.Toasts.Add(text);
            Device.Show("toast: " + text);
        }
    }

    public class TextView : View
    {
        string text;
        public TextView(Context context) : base(context) { }
        public string Text { get => text; set { CheckThread(); text = value; } }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        internal int imageResource;
        public ImageView(Context context) : base(context) { }
        public virtual void SetImageResource(int resId) { CheckThread(); imageResource = resId; }
        /// <summary>
        /// Ignored in this stub, unlike Android, which changes how the image is scaled.
        /// </summary>
        public virtual void SetScaleType(ScaleType scaleType) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            public static ScaleType FitXy { get; } = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public class ListView : ViewGroup
    {
        IListAdapter adapter;
        public ListView(Context context) : base(context) { }

        // One row per item, each asked of the adapter.
        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                children.Clear();
                // Every row is built at once and is never rebuilt when the adapter's data changes,
                // unlike Android's ListView, which asks only for visible rows and refreshes on
                // change notifications.
                for (int i = 0; i < (value?.Count ?? 0); i++)
                    children.Add(value.GetView(i, null, this));
            }
        }
    }
}
