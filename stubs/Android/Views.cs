// Stand-in for Xamarin.Android's Android.Views, Android.Widget and Android.Util: views with the
// screen's size, the layout inflater over Resources/layout XML, gestures and touch events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int TabHost = 0x01020012;
            public const int Tabs = 0x01020013;
            public const int TabContent = 0x01020011;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        /// <summary>The attribute's value by local name (android:id -> "id", local:MvxBind -> "MvxBind").</summary>
        string GetAttributeValue(string name);
    }

    internal class XmlAttributeSet : IAttributeSet
    {
        private readonly XElement element;

        public XmlAttributeSet(XElement element)
        {
            this.element = element;
        }

        public string GetAttributeValue(string name)
        {
            return element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        }
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
    }

    public class MotionEvent
    {
        private readonly float x, y;

        public MotionEvent(MotionEventActions action, float x, float y, long eventTime)
        {
            Action = action;
            this.x = x;
            this.y = y;
            EventTime = eventTime;
        }

        public MotionEventActions Action { get; private set; }
        public long EventTime { get; private set; }
        public float GetX() { return x; }
        public float GetY() { return y; }
    }

    public class View : IDisposable
    {
        public View(Context context) : this(context, null) { }

        public View(Context context, IAttributeSet attrs)
        {
            Context = context;
            Attributes = attrs;
            // Every view starts at the screen's full size, unlike Android, where width and height
            // stay 0 until a layout pass sets them.
            Width = Device.ScreenWidth;
            Height = Device.ScreenHeight;
            var id = attrs?.GetAttributeValue("id");
            if (id != null)
                Id = id.StartsWith("@android:id/")
                    ? (int)typeof(Android.Resource.Id).GetFields().First(f => f.Name.ToLowerInvariant() == id.Substring(12)).GetValue(null)
                    : Device.ResourceId("id", id.Substring(id.IndexOf('/') + 1));
            var visibility = attrs?.GetAttributeValue("visibility");
            if (visibility != null)
                Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
        }

        public Context Context { get; private set; }
        public IAttributeSet Attributes { get; private set; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public float X { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public Color? BackgroundColor { get; private set; }
        public ViewGroup Parent { get; internal set; }

        public event EventHandler Click;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public class LayoutChangeEventArgs : EventArgs
        {
        }

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public bool DispatchTouchEvent(MotionEvent e)
        {
            // Touches go straight to this view's own OnTouchEvent. A ViewGroup here never hands
            // them on to its children, as Android's dispatch does, and no touch listener is
            // consulted.
            return OnTouchEvent(e);
        }

        /// <summary>Resizes the view, as a layout pass does.</summary>
        public void Layout(int width, int height)
        {
            int oldWidth = Width, oldHeight = Height;
            Width = width;
            Height = height;
            // OnSizeChanged runs on every call, even when the size stays the same, whereas Android
            // calls it only when the size actually changes.
            OnSizeChanged(width, height, oldWidth, oldHeight);
            LayoutChange?.Invoke(this, new LayoutChangeEventArgs());
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

        public virtual View FindViewById(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>One line of the screen dump.</summary>
        public virtual string Describe()
        {
            var text = GetType().Name;
            var id = Device.IdName(Id);
            if (id != null) text += " #" + id;
            if (Visibility != ViewStates.Visible) text += " " + Visibility.ToString().ToLowerInvariant();
            if (BackgroundColor is Color c && c.A > 0) text += string.Format(" background=#{0:x2}{1:x2}{2:x2}{3:x2}", c.A, c.R, c.G, c.B);
            return text;
        }

        public virtual void Dispose() { }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IReadOnlyList<View> Children { get { return children; } }
        public int ChildCount { get { return children.Count; } }
        public View GetChildAt(int index) { return children[index]; }

        public void AddView(View child)
        {
            // A child that already has a parent is accepted and moved here, whereas Android throws
            // in that case.
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveAllViews()
        {
            // Removed children keep their Parent, unlike Android, which clears it.
            children.Clear();
        }

        public override View FindViewById(int id)
        {
            return base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        }
    }

    /// <summary>Builds view trees from Resources/layout/*.xml.</summary>
    public class LayoutInflater
    {
        private readonly Context context;

        private LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            var view = Create(XElement.Load(Device.ResourceFile(resource)));
            // The inflated view is returned even when it was added to root, whereas Android's
            // two-argument Inflate returns root itself whenever root is not null.
            root?.AddView(view);
            return view;
        }

        private View Create(XElement element)
        {
            var tag = element.Name.LocalName;
            Type type = tag.Contains('.')
                ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tag)).FirstOrDefault(t => t != null)
                  ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == tag.Substring(tag.LastIndexOf('.') + 1) && typeof(View).IsAssignableFrom(t))
                : typeof(View).Assembly.GetType("Android.Widget." + tag) ?? typeof(View).Assembly.GetType("Android.Views." + tag);
            if (type == null)
                throw new InvalidOperationException("Unknown view tag " + tag);
            var view = (View)Activator.CreateInstance(type, context, new XmlAttributeSet(element));
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Create(child));
            return view;
        }
    }

    public interface IOnGestureListener
    {
        bool OnDown(MotionEvent e);
    }

    /// <summary>Reports downs, and a second tap close in time and place as a double tap.</summary>
    public class GestureDetector
    {
        private const long DoubleTapTimeout = 300;
        private const float DoubleTapSlop = 100;
        private readonly SimpleOnGestureListener listener;
        private MotionEvent lastUp;

        public GestureDetector(Context context, SimpleOnGestureListener listener)
        {
            this.listener = listener;
        }

        public GestureDetector(SimpleOnGestureListener listener) : this(null, listener) { }

        public bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                bool handled = listener.OnDown(e);
                // A second press counts as a double tap when it comes within 300 of the last lift
                // and within 100 of it on each axis. Android, by contrast, scales the slop by
                // screen density, measures from the first press and ignores a second press that
                // comes too quickly.
                if (lastUp != null && e.EventTime - lastUp.EventTime <= DoubleTapTimeout
                    && Math.Abs(e.GetX() - lastUp.GetX()) <= DoubleTapSlop && Math.Abs(e.GetY() - lastUp.GetY()) <= DoubleTapSlop)
                {
                    lastUp = null;
                    // Here only OnDoubleTap's answer is returned, even though OnDown was already
                    // called; Android returns true if either of them handled the press.
                    return listener.OnDoubleTap(e);
                }
                return handled;
            }
            if (e.Action == MotionEventActions.Up)
            {
                lastUp = e;
                return listener.OnSingleTapUp(e);
            }
            return false;
        }

        public class SimpleOnGestureListener : IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) { return false; }
            public virtual bool OnDoubleTap(MotionEvent e) { return false; }
            public virtual bool OnSingleTapUp(MotionEvent e) { return false; }
        }
    }
}

namespace Android.Widget
{
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TabWidget : LinearLayout
    {
        public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        private string text;

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            text = context.Resources.Resolve(attrs?.GetAttributeValue("text")) ?? "";
        }

        public event EventHandler TextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                // TextChanged fires only when the text differs, while Android notifies its text
                // watchers on every setText, the same text included.
                if (text == value) return;
                text = value;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Typeface Typeface { get; private set; }

        public void SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
        }

        public override string Describe()
        {
            return base.Describe() + " \"" + Text + "\"";
        }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        private Matrix matrix = new Matrix();

        public ImageView(Context context) : this(context, null) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public enum ScaleTypeKind { Matrix, FitCenter }

        public sealed class ScaleType
        {
            public static readonly ScaleType Matrix = new ScaleType(ScaleTypeKind.Matrix);
            public static readonly ScaleType FitCenter = new ScaleType(ScaleTypeKind.FitCenter);
            internal readonly ScaleTypeKind Kind;
            private ScaleType(ScaleTypeKind kind) { Kind = kind; }
        }

        public Drawable Drawable { get; private set; }
        public ScaleType CurrentScaleType { get; private set; } = ScaleType.FitCenter;
        internal int ResourceId { get; private set; }

        public virtual void SetImageResource(int resId)
        {
            SetImageDrawable(Context.Resources.GetDrawable(resId));
            ResourceId = resId;
        }

        public virtual void SetImageBitmap(Bitmap bitmap)
        {
            SetImageDrawable(bitmap == null ? null : new BitmapDrawable(bitmap));
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ResourceId = 0;
        }

        public void SetScaleType(ScaleType scaleType)
        {
            CurrentScaleType = scaleType;
        }

        /// <summary>The matrix that draws the picture: the one set, or the fit for FitCenter.</summary>
        public Matrix ImageMatrix
        {
            get
            {
                var result = new Matrix();
                if (CurrentScaleType.Kind == ScaleTypeKind.Matrix)
                    result.Set(matrix);
                else if (Drawable != null && Drawable.IntrinsicWidth > 0)
                {
                    float scale = Math.Min((float)Width / Drawable.IntrinsicWidth, (float)Height / Drawable.IntrinsicHeight);
                    result.SetScale(scale, scale);
                    result.PostTranslate((Width - Drawable.IntrinsicWidth * scale) / 2, (Height - Drawable.IntrinsicHeight * scale) / 2);
                }
                return result;
            }
        }

        public void SetImageMatrix(Matrix value)
        {
            matrix = new Matrix();
            matrix.Set(value);
        }

        public override string Describe()
        {
            var text = base.Describe();
            if (ResourceId != 0) text += " image=" + Device.ResourceName(ResourceId)?.Item2;
            else if (Drawable is BitmapDrawable b && b.Bitmap != null) text += " bitmap=" + b.Bitmap.Width + "x" + b.Bitmap.Height;
            return text;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        private int progress;

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Max = int.Parse(attrs?.GetAttributeValue("max") ?? "100");
        }

        public int Max { get; set; }

        public int Progress
        {
            get { return progress; }
            set { SetProgress(value, false); }
        }

        internal virtual void SetProgress(int value, bool fromUser)
        {
            progress = Math.Max(0, Math.Min(Max, value));
        }

        public override string Describe()
        {
            return base.Describe() + " progress=" + Progress + "/" + Max;
        }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public class ProgressChangedEventArgs : EventArgs
        {
            public int Progress { get; set; }
            public bool FromUser { get; set; }
        }

        internal override void SetProgress(int value, bool fromUser)
        {
            int old = Progress;
            base.SetProgress(value, fromUser);
            if (old != Progress)
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs { Progress = Progress, FromUser = fromUser });
        }

        /// <summary>The user drags the bar to that value.</summary>
        public void SetProgressFromUser(int value)
        {
            SetProgress(value, true);
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class ItemSelectedEventArgs : EventArgs
        {
            public int Position { get; set; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A drop-down list; Items holds what it shows.</summary>
    public class Spinner : AdapterView
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IList Items { get; set; } = new List<object>();
        public int SelectedItemPosition { get; private set; }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SetSelection(int position)
        {
            if (position < 0 || position >= Items.Count) return;
            bool changed = SelectedItemPosition != position;
            SelectedItemPosition = position;
            // No event comes for the starting position 0, and the event is raised inside
            // SetSelection. Android also reports the first selection after layout and delivers
            // selection callbacks later through the message queue.
            if (changed) ItemSelected?.Invoke(this, new ItemSelectedEventArgs { Position = position });
        }

        public override string Describe()
        {
            return base.Describe() + " selected=" + SelectedItemPosition + (Items.Count > SelectedItemPosition ? " \"" + Items[SelectedItemPosition] + "\"" : "") + " items=" + Items.Count;
        }
    }

    /// <summary>Tabs whose content is an activity; the current one is shown in the tab content frame.</summary>
    public class TabHost : FrameLayout
    {
        private readonly List<TabSpec> tabs = new List<TabSpec>();

        public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<TabChangeEventArgs> TabChanged;

        public class TabChangeEventArgs : EventArgs
        {
            public string TabId { get; set; }
        }

        public class TabSpec
        {
            internal string Tag, Indicator;
            internal Android.Content.Intent Content;
            internal Android.App.Activity Activity;

            public TabSpec SetIndicator(string label) { Indicator = label; return this; }
            public TabSpec SetContent(Android.Content.Intent intent) { Content = intent; return this; }
        }

        public int CurrentTab { get; private set; } = -1;
        public string CurrentTabTag { get { return CurrentTab < 0 ? null : tabs[CurrentTab].Tag; } }

        public TabSpec NewTabSpec(string tag)
        {
            return new TabSpec { Tag = tag };
        }

        public void AddTab(TabSpec spec)
        {
            tabs.Add(spec);
            // The first tab is shown without raising TabChanged, whereas Android's addTab selects
            // it through setCurrentTab, which notifies the tab-change listener.
            if (CurrentTab < 0) Show(0);
        }

        public void SetCurrentTabByTag(string tag)
        {
            int index = tabs.FindIndex(t => t.Tag == tag);
            if (index < 0 || index == CurrentTab) return;
            Show(index);
            TabChanged?.Invoke(this, new TabChangeEventArgs { TabId = tag });
        }

        private void Show(int index)
        {
            CurrentTab = index;
            var spec = tabs[index];
            if (spec.Activity == null) spec.Activity = Device.CreateEmbedded(spec.Content);
            var content = (ViewGroup)FindViewById(Android.Resource.Id.TabContent);
            content.RemoveAllViews();
            content.AddView(spec.Activity.ContentView);
        }

        public override string Describe()
        {
            return base.Describe() + " tabs=" + string.Join(",", tabs.Select((t, i) => t.Tag + (i == CurrentTab ? "*" : "")));
        }
    }
}
