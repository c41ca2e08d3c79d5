/*
 * Covers the game area to the right of the in-game menu column and passes every touch event on to
 * PuzzleManager.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JigsawPuzzlesPro
{
	public class GameTouchView : View, View.IOnTouchListener
	{
		public GameTouchView(Context context, int adSize) : base(context)
		{
			// Width is the screen width minus the menu column width, which is 10% of the screen
			// height left above the ad; the left margin below shifts the view past that column.
			RelativeLayout.LayoutParams layout = new RelativeLayout.LayoutParams((int)(MainActivity.Instance.screenWidth - (MainActivity.Instance.screenHeight - adSize) * 0.1f), MainActivity.Instance.screenHeight - adSize);
			layout.LeftMargin = (int)((MainActivity.Instance.screenHeight - adSize) * 0.1f);
			layout.TopMargin = 0;
			LayoutParameters = layout;
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			PuzzleManager.Instance.HandleTouch(e);
			// Returning true claims each event, so the rest of the gesture keeps arriving here.
			return true;
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			return true;
		}
	}
}
