/*
 * Provides the square image buttons of the in-game menu, where the type index chooses one of eight
 * actions. Types 0 and 1 open a confirmation dialog that leads to returning to the menu or
 * restarting the puzzle. Types 2 to 7 flip toggleOn, switch between the normal and clicked
 * bitmaps, and pass the new state to AudioManager or PuzzleManager. SetToggle changes only the
 * state and the image, without running any action.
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
	public class InGameMenuButton : ImageButton
	{
		/// <summary>
		/// The normal bitmap is shown while toggleOn is true and the clicked one while it is false;
		/// home and restart pass the same resource for both.
		/// </summary>
		Bitmap normalBitmap;
		Bitmap clickedBitmap;

		int type;
		public bool toggleOn;

		public InGameMenuButton(Context context, int resNormal, int resClicked, int width, int height, int type) : base(context)
		{
			this.SetBackgroundColor(Color.Transparent);
			this.SetScaleType(ScaleType.FitCenter);

			LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(width, height);
			layout.SetMargins(0, 0, 0, 0);
			LayoutParameters = layout;
			// Padding is a sixth of the width on each side, so a 98 px button gets 16 px and fits
			// its icon into the 66 px left in the middle.
			this.SetPadding(width / 6, width / 6, width / 6, width / 6);

			normalBitmap = BitmapFactory.DecodeResource(context.Resources, resNormal);
			clickedBitmap = BitmapFactory.DecodeResource(context.Resources, resClicked);

			this.SetImageBitmap(normalBitmap);
			this.type = type;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			// The action fires on the press, not on release, and every event is consumed.
			if (e.Action == MotionEventActions.Down)
				OnClick();
			return true;
		}

		public void SetToggle(bool toggleOn)
		{
			this.toggleOn = toggleOn;
			if (toggleOn)
				this.SetImageBitmap(normalBitmap);
			else
				this.SetImageBitmap(clickedBitmap);
		}

		/// <summary>
		/// Passed as a callback to ShowBackgroundSelectView and ShowPreview; it always switches the
		/// button off instead of flipping it.
		/// </summary>
		public void Toggle()
		{
			SetToggle(false);
		}

		void OnClick()
		{
			switch (type)
			{
			case 0:
				// The variable is declared before the dialog exists so the closing lambda can
				// capture it and see the dialog once it is assigned below.
				MessageDialog msgHome = null;
				Action closeHomeDialog = () =>
				{
					MainActivity.RemoveFromMainView(msgHome);
				};
				Action returnToMenu = () =>
				{
					PuzzleManager.Instance.ReturnToMenu();
				};
				// The close and return-to-menu actions are passed to MessageDialog along with the
				// No and Yes labels; nothing happens until the user picks one.
				msgHome = new MessageDialog(MainActivity.Instance, Resource.Layout.messageDialog, MainActivity.Instance.Resources.GetText(Resource.String.GoHome), null, MainActivity.Instance.Resources.GetText(Resource.String.No), MainActivity.Instance.Resources.GetText(Resource.String.Yes), null, closeHomeDialog, returnToMenu);
				MainActivity.AddToMainView(msgHome);
				break;
			case 1:
				MessageDialog msgRestart = null;
				Action closeRestartDialog = () =>
				{
					MainActivity.RemoveFromMainView(msgRestart);
				};
				Action restartPuzzle = () =>
				{
					PuzzleManager.Instance.RestartPuzzle();
				};
				msgRestart = new MessageDialog(MainActivity.Instance, Resource.Layout.messageDialog, MainActivity.Instance.Resources.GetText(Resource.String.RestartPuzzle), null, MainActivity.Instance.Resources.GetText(Resource.String.No), MainActivity.Instance.Resources.GetText(Resource.String.Yes), null, closeRestartDialog, restartPuzzle);
				MainActivity.AddToMainView(msgRestart);
				break;
			case 2:
				// The state flips first, and the new value then decides both the AudioManager call
				// and the icon.
				toggleOn = !toggleOn;
				if (toggleOn)
				{
					AudioManager.Instance.StartMusic();
					this.SetImageBitmap(normalBitmap);
				}
				else
				{
					AudioManager.Instance.StopMusic();
					this.SetImageBitmap(clickedBitmap);
				}
				break;
			case 3:
				toggleOn = !toggleOn;
				if (toggleOn)
				{
					AudioManager.Instance.UnmuteAudio();
					this.SetImageBitmap(normalBitmap);
				}
				else
				{
					AudioManager.Instance.MuteAudio();
					this.SetImageBitmap(clickedBitmap);
				}
				break;
			case 4:
				toggleOn = !toggleOn;
				// The state is switched on before the background picker opens; the Toggle callback
				// handed over here can later switch it back off.
				PuzzleManager.Instance.ShowBackgroundSelectView(Toggle);
				if (toggleOn)
					this.SetImageBitmap(normalBitmap);
				else
					this.SetImageBitmap(clickedBitmap);
				break;
			case 5:
				toggleOn = !toggleOn;
				// The new state is passed straight through, so the puzzle background follows the
				// icon.
				PuzzleManager.Instance.TogglePuzzleBackground(toggleOn);
				if (toggleOn)
					this.SetImageBitmap(normalBitmap);
				else
					this.SetImageBitmap(clickedBitmap);
				break;
			case 6:
				toggleOn = !toggleOn;
				PuzzleManager.Instance.ToggleShowEdges(toggleOn);
				if (toggleOn)
					this.SetImageBitmap(normalBitmap);
				else
					this.SetImageBitmap(clickedBitmap);
				break;
			case 7:
				toggleOn = !toggleOn;
				// As with the background picker, Toggle is the callback that later turns this
				// button back off.
				PuzzleManager.Instance.ShowPreview(Toggle);
				if (toggleOn)
					this.SetImageBitmap(normalBitmap);
				else
					this.SetImageBitmap(clickedBitmap);
				break;
			}
		}
	}
}
