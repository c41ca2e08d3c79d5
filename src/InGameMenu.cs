/*
 * Builds the black vertical column shown during a game: eight square InGameMenuButtons, a thin
 * divider, and a GameProgressBar at the bottom. Each button is given an index that selects its
 * click action in InGameMenuButton. The music and audio buttons start from AudioManager's mute
 * flags, while the other toggles start switched off. The column is 10% of the screen height above
 * the ad wide, which matches the left margin GameTouchView uses.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JigsawPuzzlesPro
{
	public class InGameMenu : LinearLayout
	{
		InGameMenuButton homeButton;
		InGameMenuButton restartButton;
		InGameMenuButton musicButton;
		InGameMenuButton audioButton;
		InGameMenuButton changeBackgroundButton;
		InGameMenuButton puzzleBackgroundButton;
		InGameMenuButton showEdgesButton;
		InGameMenuButton previewButton;

		public InGameMenu(Context context, int adSize) : base(context)
		{
			Orientation = Orientation.Vertical;
			this.SetBackgroundColor(Android.Graphics.Color.Black);

			// For example, a 1080 px screen with a 100 px ad gives a 98 px column, and every
			// button is a 98 by 98 square.
			int width = (int)((MainActivity.Instance.screenHeight - adSize) * 0.1f);
			LayoutParameters = new RelativeLayout.LayoutParams(width, LayoutParams.MatchParent);

			homeButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_home, Resource.Drawable.inGameMenu_home, width, width, 0);
			restartButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_restart, Resource.Drawable.inGameMenu_restart, width, width, 1);
			musicButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_music, Resource.Drawable.inGameMenu_musicOff, width, width, 2);
			// SetToggle(true) shows the normal image, so the music and audio icons show their "on"
			// picture when the sound is not muted.
			musicButton.SetToggle(!AudioManager.Instance.musicMuted);
			audioButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_audio, Resource.Drawable.inGameMenu_audioOff, width, width, 3);
			audioButton.SetToggle(!AudioManager.Instance.audioMuted);
			changeBackgroundButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_background, Resource.Drawable.inGameMenu_backgroundOff, width, width, 4);
			// The last argument picks the click behaviour in InGameMenuButton.OnClick: case 5 toggles
			// the puzzle background and case 7 shows the preview.
			puzzleBackgroundButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_puzzleBackground, Resource.Drawable.inGameMenu_puzzleBackgroundOff, width, width, 5);
			showEdgesButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_showEdges, Resource.Drawable.inGameMenu_showEdgesOff, width, width, 6);
			previewButton = new InGameMenuButton(context, Resource.Drawable.inGameMenu_preview, Resource.Drawable.inGameMenu_previewOff, width, width, 7);
			// These four start off and show their second image, so the first tap on each flips it
			// to on.
			changeBackgroundButton.SetToggle(false);
			puzzleBackgroundButton.SetToggle(false);
			showEdgesButton.SetToggle(false);
			previewButton.SetToggle(false);

			// The progress bar is as wide as the column and twice as tall; it can also be reached
			// through GameProgressBar.Instance.
			GameProgressBar gameProgressBar = new GameProgressBar(context, width, width * 2);

			// A 3 px divider in the same cream colour as the progress bar, placed between the
			// fifth and sixth buttons.
			View line = new View(context);
			line.SetBackgroundColor(Android.Graphics.Color.Argb(255, 243, 238, 229));
			LinearLayout.LayoutParams lineParams = new LinearLayout.LayoutParams(LayoutParams.MatchParent, 3);
			lineParams.SetMargins(0, 0, 0, 0);
			line.LayoutParameters = lineParams;

			// The order of these AddView calls sets the top-to-bottom order in the column.
			AddView(homeButton);
			AddView(restartButton);
			AddView(musicButton);
			AddView(audioButton);
			AddView(changeBackgroundButton);
			AddView(line);
			AddView(puzzleBackgroundButton);
			AddView(showEdgesButton);
			AddView(previewButton);
			AddView(gameProgressBar);
		}
	}
}
