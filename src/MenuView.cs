/*
 * Provides the root menu layout: it fills its parent and places the SideView and the MainView side
 * by side. The MainView is created first because the SideView is given it to open pages, and Init
 * adds the side column first so it sits on the left.
 */
using Android.App;
using Android.Content;
using Android.OS;

using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Square.Picasso;

namespace JigsawPuzzlesPro
{
	public class MenuView : LinearLayout
	{
		MainView mainView;
		SideView sideView;

		public MenuView(Context context) : base(context)
		{
			this.SetBackgroundColor(Color.ParseColor("#f3eee5"));
			Orientation = Orientation.Horizontal;
			RelativeLayout.LayoutParams layout = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
			LayoutParameters = layout;

			mainView = new MainView(context);
			sideView = new SideView(context, mainView);

			Init();
		}

		public void Init()
		{
			AddView(sideView);
			AddView(mainView);
		}
	}
}
