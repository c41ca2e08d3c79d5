// Stand-in for Android.Views and Android.Util (Mono.Android): a real view tree and touch dispatch; no measuring,
// layout or drawing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IViewParent
    {
    }

    public class View : Java.Lang.Object
    {
        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        IOnTouchListener touchListener;
        internal bool IsAttached;

        /// <summary>As in Mono.Android, the layout size constants are reachable from any view.</summary>
        public abstract class LayoutParams : ViewGroup.LayoutParams
        {
            LayoutParams() : base(0, 0)
            {
            }
        }

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }

        public event EventHandler Click;
        public event EventHandler SystemUiVisibilityChange;

        /// <summary>
        /// The Background property is left unchanged here; Android replaces the background with a
        /// ColorDrawable of this color.
        /// </summary>
        public void SetBackgroundColor(Color color)
        {
        }

        public void SetBackgroundResource(int resid)
        {
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void SetPaddingRelative(int start, int top, int end, int bottom)
        {
        }

        public void SetOnTouchListener(IOnTouchListener listener)
        {
            touchListener = listener;
        }

        /// <summary>
        /// Nothing is ever drawn here, so OnDraw is never called; on Android this schedules a
        /// redraw that calls it.
        /// </summary>
        public void Invalidate()
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>
        /// ViewGroup does not override this, so an event given to a group reaches only the group's
        /// own listener and OnTouchEvent, never its children; Android passes it on to the child
        /// under the touch point.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e))
            {
                return true;
            }
            return OnTouchEvent(e);
        }

        /// <summary>A plain view raises Click when the finger lifts, if anyone listens.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (Click == null)
            {
                return false;
            }
            // Any Up raises Click here, wherever the finger is; Android clicks only when the
            // finger lifts inside the view.
            if (e.ActionMasked == MotionEventActions.Up)
            {
                Click(this, EventArgs.Empty);
            }
            return true;
        }

        internal virtual void OnAttachedToWindowInternal()
        {
        }

        internal virtual void OnDetachedFromWindowInternal()
        {
        }

        internal virtual void SetAttached(bool attached)
        {
            if (IsAttached == attached)
            {
                return;
            }
            IsAttached = attached;
            if (attached)
            {
                OnAttachedToWindowInternal();
            }
            else
            {
                OnDetachedFromWindowInternal();
            }
        }

        internal virtual string Describe()
        {
            return GetType().Name;
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public void AddView(View child)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            children.Add(child);
            child.Parent = this;
            child.SetAttached(IsAttached);
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
                view.SetAttached(false);
            }
        }

        public void RemoveViewAt(int index)
        {
            RemoveView(children[index]);
        }

        public void RemoveAllViews()
        {
            foreach (View child in children.ToArray())
            {
                RemoveView(child);
            }
        }

        public void SetClipChildren(bool clipChildren)
        {
        }

        public void SetClipToPadding(bool clipToPadding)
        {
        }

        internal override void SetAttached(bool attached)
        {
            base.SetAttached(attached);
            foreach (View child in children.ToArray())
            {
                child.SetAttached(attached);
            }
        }

        public new class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 0xff,
        PointerIndexMask = 0xff00
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float[] xs;
        readonly float[] ys;

        /// <summary>The stand-in's own constructor: the device builds the events of its gestures.</summary>
        public MotionEvent(MotionEventActions action, float[] xs, float[] ys)
        {
            Action = action;
            this.xs = xs;
            this.ys = ys;
        }

        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int ActionIndex => ((int)Action & 0xff00) >> 8;
        public int PointerCount => xs.Length;
        /// <summary>
        /// Raw coordinates equal GetX and GetY here; on Android they are screen coordinates, while
        /// GetX and GetY are relative to the view.
        /// </summary>
        public float RawX => xs[0];
        public float RawY => ys[0];

        public float GetX()
        {
            return xs[0];
        }

        public float GetY()
        {
            return ys[0];
        }

        public float GetX(int pointerIndex)
        {
            return xs[pointerIndex];
        }

        public float GetY(int pointerIndex)
        {
            return ys[pointerIndex];
        }
    }

    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        CenterVertical = 16,
        Center = 17
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4
    }

    [Flags]
    public enum SystemUiFlags
    {
        LowProfile = 1,
        HideNavigation = 2,
        Fullscreen = 4,
        ImmersiveSticky = 4096
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128
    }

    public class Window : Java.Lang.Object
    {
        public ViewGroup DecorView { get; } = new ViewGroup(null) { IsAttached = true };

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    class WindowManager : IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        public void GetRealMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            // Both calls report the full screen here; on Android GetMetrics can leave out system
            // decorations such as the navigation bar, which GetRealMetrics includes.
            GetMetrics(outMetrics);
        }

        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = Android.App.DeviceHost.ScreenWidth;
            outMetrics.HeightPixels = Android.App.DeviceHost.ScreenHeight;
            outMetrics.Xdpi = Android.App.DeviceHost.Xdpi;
            outMetrics.Ydpi = Android.App.DeviceHost.Xdpi;
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }
}
