/*
 * Shows a local image file, loaded by Picasso from filePath, over a dimmed full-screen overlay.
 * The first touch removes the overlay and then runs the caller's action.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Square.Picasso;
using Java.IO;
using Android.Graphics;

namespace JigsawPuzzlesPro
{	
	public class PuzzlePreview : RelativeLayout, View.IOnTouchListener
	{
        private ImageView imageView;
        private Action action;

        public PuzzlePreview(Context context, string filePath, Action action) : base(context)
        {

            this.action = action;
            this.SetBackgroundColor(Color.Argb(150, 0, 0, 0));
            this.SetOnTouchListener(this);
            this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            imageView = new ImageView(context);
            // Leaves 20 px on each side: the box is the screen size minus 40 in both dimensions.
            RelativeLayout.LayoutParams layoutImage = new RelativeLayout.LayoutParams(MainActivity.Instance.screenWidth - 40, MainActivity.Instance.screenHeight - 40);
            layoutImage.AddRule(LayoutRules.CenterInParent);
            imageView.LayoutParameters = layoutImage;
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);

            Picasso.With(MainActivity.Instance).Load(new Java.IO.File(filePath)).Fit().CenterInside().Into(imageView);

            AddView(imageView);
        }

        /// <summary>
        /// Removal comes before the action, so the action runs with the preview already gone. The
        /// action must be non-null.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
		{
            MainActivity.RemoveFromMainView(this);
            action.Invoke();

            return true;
		}
    }
}
