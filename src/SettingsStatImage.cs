/*
 * A tile at an absolute frame that draws a stat image across the whole frame and, over its right
 * half, the count PuzzleDatabase.Instance.FinishedPuzzles[order]. The count is read once, at
 * construction.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Graphics;

namespace JigsawPuzzlesPro
{
    public class SettingsStatImage : RelativeLayout
    {
        private TextView text;
        private ImageView image;

        public SettingsStatImage(Context context, RectF frame, int res, int order) : base(context)
        {
            RelativeLayout.LayoutParams imageParam = new RelativeLayout.LayoutParams((int)frame.Width(), (int)frame.Height());

            imageParam.LeftMargin = (int)(frame.Left);
            imageParam.TopMargin = (int)(frame.Top);

            LayoutParameters = imageParam;

            image = new ImageView(context);

            image.SetScaleType(ImageView.ScaleType.FitCenter);
            image.SetImageResource(res);

            this.AddView(image);

            text = new TextView(context);

            // The text covers the right half of the tile: a 200 px wide frame gives a 100 px text
            // box starting 100 px from the tile's left edge.
            RelativeLayout.LayoutParams textParam = new RelativeLayout.LayoutParams((int)(frame.Width() / 2.0f), (int)frame.Height());

            textParam.LeftMargin = (int)(frame.Width() / 2.0f);
            textParam.TopMargin = 0;

            text.LayoutParameters = textParam;

            text.TextAlignment = TextAlignment.Center;
            text.Gravity = GravityFlags.Center;
            // order must be a valid index into FinishedPuzzles; the text is not refreshed if the
            // count changes later.
            text.Text = PuzzleDatabase.Instance.FinishedPuzzles[order].ToString();
            text.SetTextSize(ComplexUnitType.Sp, 18);
            text.Typeface = FontCache.Get("Futura.otf", context);
            text.SetTextColor(Color.Argb(255, 26, 26, 26));

            this.AddView(text);
        }
    }
}
