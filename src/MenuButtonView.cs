/*
 * Provides a square button in the main menu's side column. A press asks SideView to reset its
 * selection, shows this button's clicked bitmap, and opens the page chosen by the type index on
 * MainView: 0 categories, 1 piece counts, 2 new puzzles, 3 saved puzzles, 4 settings. SetSelected
 * and SetUnselected only swap the image.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;

using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace JigsawPuzzlesPro
{
	public class MenuButtonView : ImageButton
	{
		int type;

		Bitmap normalBmp;
		Bitmap clickedBmp;

		MainView mainView;
		SideView sideView;

		public MenuButtonView(Context context, int resNormal, int resClicked, float percent, int type, MainView mainView, SideView sideView) : base(context)
		{
			this.sideView = sideView;
			this.mainView = mainView;

			this.Background = null;
			this.SetBackgroundColor(Color.ParseColor("#1a1a1a"));
			// The side length is the screen height minus 10 px, times percent; for example, a 1080
			// px screen and 0.2 give a 214 px square, with a 3 px gap below it.
			LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams((int)((MainActivity.Instance.screenHeight - 10) * percent), (int)((MainActivity.Instance.screenHeight - 10) * percent));
			layout.SetMargins(0, 0, 0, 3);
			LayoutParameters = layout;
			this.SetScaleType(ScaleType.FitCenter);
			this.SetPadding(-4, -4, -4, -4);

			normalBmp = BitmapFactory.DecodeResource(context.Resources, resNormal);
			this.SetImageBitmap(normalBmp);
			clickedBmp = BitmapFactory.DecodeResource(context.Resources, resClicked);

			this.type = type;
		}

		public void OnClick()
		{
			switch (type)
			{
			case 0:
				mainView.OpenCategories();
				break;
			case 1:
				mainView.OpenPieceCounts();
				break;
			case 2:
				mainView.OpenPuzzles();
				break;
			case 3:
				mainView.OpenMyPuzzles();
				break;
			case 4:
				mainView.OpenSettings();
				break;
			}
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
			{
				// The selection is reset first so that only this button is left highlighted before
				// its page opens.
				sideView.ResetSelection();
				SetSelected();
				OnClick();
			}
			return true;
		}

		public void SetSelected()
		{
			SetImageBitmap(clickedBmp);
		}

		public void SetUnselected()
		{
			SetImageBitmap(normalBmp);
		}
	}
}
