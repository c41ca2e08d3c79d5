using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace JigsawPuzzlesPro
{
    /// <summary>
    /// Column of board-background buttons shown beside the toolbar: the default drawable first,
    /// then each downloaded background.
    /// </summary>
    public class ButtonSelectionView : LinearLayout
    {
        private static ButtonSelectionView instance;

        public static ButtonSelectionView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ButtonSelectionView(MainActivity.Instance);
                }
                return instance;
            }
        }

        private ButtonSelectionView(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
            SetBackgroundColor(Color.Black);
        }

        /// <summary>
        /// Rebuilt on each opening, because backgrounds keep downloading after the menu shows and
        /// the toolbar width depends on the ad strip. choose gets the background id.
        /// </summary>
        internal void SetButtons(Action<int> choose)
        {
            RemoveAllViews();
            int width = (int)(PuzzleManager.Instance.mainHeight * 0.1f);
            RelativeLayout.LayoutParams layout = new RelativeLayout.LayoutParams(width, LayoutParams.WrapContent);
            layout.LeftMargin = width;
            LayoutParameters = layout;

            AddButton(0, BitmapFactory.DecodeResource(Context.Resources, PuzzleDatabase.Instance.DefaultBackground), width, choose);
            foreach (var background in PuzzleDatabase.Instance.Backgrounds)
            {
                AddButton(background.Key, BitmapFactory.DecodeFile(background.Value), width, choose);
            }
        }

        private void AddButton(int id, Bitmap bitmap, int width, Action<int> choose)
        {
            ImageButton button = new ImageButton(Context);
            button.SetImageBitmap(bitmap);
            button.SetScaleType(ImageView.ScaleType.CenterCrop);
            button.LayoutParameters = new LinearLayout.LayoutParams(width, width);
            button.Click += (sender, e) => choose(id);
            AddView(button);
        }
    }
}
