/*
 * A vertical menu strip, screenHeight / 5 wide and full height, with five MenuButtonViews stacked
 * in order. Each button receives on and off drawables, 0.2f, an index from 0 to 4, the main view
 * and this strip. The category button starts selected, and ResetSelection clears the selection on
 * all five.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Graphics;

namespace JigsawPuzzlesPro
{
	public class SideView : LinearLayout
	{
		public MenuButtonView CategoryButton;
		public MenuButtonView PuzzleCountButton;

		public MenuButtonView PuzzlesButton;
        public MenuButtonView MyPuzzlesButton;
        public MenuButtonView StatisticsButton;

		public SideView (Context context, MainView mainView) : base (context) {
			
			this.Orientation = Android.Widget.Orientation.Vertical;

			this.SetBackgroundColor(Color.ParseColor("#f3eee5"));
			// For a 1080 px tall screen the strip is 216 px wide, matching the x offset
			// SettingsView uses for its content.
			this.LayoutParameters = new LinearLayout.LayoutParams (MainActivity.Instance.screenHeight / 5, LayoutParams.MatchParent);

            CategoryButton = new MenuButtonView (context, Resource.Drawable.bt_category_on, Resource.Drawable.bt_category_off, 0.2f, 0, mainView, this);
			PuzzleCountButton = new MenuButtonView (context, Resource.Drawable.bt_puzzle_piece_count_on, Resource.Drawable.bt_puzzle_piece_count_off, 0.2f, 1, mainView, this);
			PuzzlesButton = new MenuButtonView (context, Resource.Drawable.bt_puzzles_on, Resource.Drawable.bt_puzzles_off, 0.2f, 2, mainView, this);
            MyPuzzlesButton = new MenuButtonView(context, Resource.Drawable.bt_my_puzzle_on, Resource.Drawable.bt_my_puzzle_off, 0.2f, 3, mainView, this);
			StatisticsButton = new MenuButtonView (context, Resource.Drawable.bt_settings_on, Resource.Drawable.bt_settings_off, 0.2f, 4, mainView, this);

			AddView(CategoryButton);
			AddView(PuzzleCountButton);
			AddView(PuzzlesButton);
            AddView(MyPuzzlesButton);
            AddView(StatisticsButton);

			// Only this button is marked; the constructor does not unselect the others.
			CategoryButton.SetSelected ();
		}

		/// <summary>
		/// Leaves no button selected; the caller is responsible for selecting another one
		/// afterwards.
		/// </summary>
		public void ResetSelection () {
            CategoryButton.SetUnselected();
            PuzzleCountButton.SetUnselected();
            PuzzlesButton.SetUnselected();
            MyPuzzlesButton.SetUnselected();
            StatisticsButton.SetUnselected();
		}

	}
}
