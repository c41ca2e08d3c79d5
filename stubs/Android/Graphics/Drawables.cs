// Stand-in for Android.Graphics.Drawables (Mono.Android): plain holders, since views are not drawn.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// The color is dropped here, unlike an Android ColorDrawable, which keeps and draws it.
        /// </summary>
        public ColorDrawable(Color color)
        {
        }
    }

    public class StateListDrawable : Drawable
    {
        public void AddState(int[] stateSet, Drawable drawable)
        {
        }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}
