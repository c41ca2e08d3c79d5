// Stand-in for Android.Widget (Mono.Android): layouts, text, images and the adapter-backed grid.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum LayoutRules
    {
        AlignParentBottom = 12,
        CenterHorizontal = 14,
        CenterInParent = 13
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb)
            {
            }
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public Typeface Typeface { get; set; }
        public GravityFlags Gravity { get; set; }

        public void SetTextColor(Color color)
        {
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        public void SetLineSpacing(float add, float mult)
        {
        }

        internal override string Describe()
        {
            return base.Describe() + " \"" + Text + "\"";
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        internal Bitmap ImageBitmap;

        public ImageView(Context context) : base(context)
        {
        }

        public enum ScaleType
        {
            CenterInside,
            CenterCrop,
            FitCenter,
            FitXy
        }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            ImageBitmap = bm;
        }

        public void SetImageResource(int resId)
        {
            SetImageBitmap(BitmapFactory.DecodeResource(Context.Resources, resId));
        }

        public void SetScaleType(ScaleType scaleType)
        {
        }

        internal override string Describe()
        {
            string image = ImageBitmap == null ? "none" : ImageBitmap.ResourceName ?? ImageBitmap.Width + "x" + ImageBitmap.Height;
            return base.Describe() + " [" + image + "]";
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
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
        internal event Action Changed;

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged()
        {
            Changed?.Invoke();
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The stub never raises ItemClick, since a tap on an item goes to the item view itself;
        /// Android raises it when an item is tapped.
        /// </summary>
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal void PerformItemLongClick(int position)
        {
            // The id passed is the position; Android passes the adapter's GetItemId for that
            // position.
            ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(true, this, GetChildAt(position), position, position));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IListAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public abstract T Adapter { get; set; }

        public Java.Lang.Object GetItemAtPosition(int position)
        {
            return Adapter?.GetItem(position);
        }
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2
    }

    public enum StretchMode
    {
        NoStretch = 0,
        StretchSpacing = 1,
        StretchColumnWidth = 2,
        StretchSpacingUniform = 3
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        IListAdapter adapter;
        bool rebuildPosted;

        protected AbsListView(Context context) : base(context)
        {
        }

        public interface IOnScrollListener
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }

        public Drawable Selector { get; set; }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }

        /// <summary>
        /// The listener is dropped, so OnScroll and OnScrollStateChanged are never called here,
        /// unlike Android.
        /// </summary>
        public void SetOnScrollListener(IOnScrollListener l)
        {
        }

        public override IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old)
                {
                    old.Changed -= PostRebuild;
                }
                adapter = value;
                if (adapter is BaseAdapter added)
                {
                    added.Changed += PostRebuild;
                }
                PostRebuild();
            }
        }

        /// <summary>Android lays out after the current message, so the items are built on the queue's next turn.</summary>
        void PostRebuild()
        {
            if (rebuildPosted)
            {
                return;
            }
            rebuildPosted = true;
            Android.App.DeviceHost.Post(() =>
            {
                rebuildPosted = false;
                RemoveAllViews();
                for (int i = 0; adapter != null && i < adapter.Count; i++)
                {
                    // Every item gets a fresh view here, with no recycled convertView, and all
                    // Count items are built; Android builds only the visible items and reuses
                    // views.
                    AddView(adapter.GetView(i, null, this));
                }
            });
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public StretchMode StretchMode { get; set; }
        public int VerticalSpacing { get; private set; }
        public int ColumnWidth { get; private set; }

        public void SetNumColumns(int numColumns)
        {
        }

        public void SetColumnWidth(int columnWidth)
        {
            ColumnWidth = columnWidth;
        }

        public void SetVerticalSpacing(int verticalSpacing)
        {
            VerticalSpacing = verticalSpacing;
        }
    }
}
