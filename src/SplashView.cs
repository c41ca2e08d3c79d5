/*
 * An image view that shows the given drawable in a fixed 256 × 256 px box centred in a
 * RelativeLayout parent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JigsawPuzzlesPro
{
	public class SplashView : ImageView
	{
		public SplashView(Context context, int res) : base(context)
		{
			this.SetImageResource(res);

			RelativeLayout.LayoutParams loadingImageLayout = new RelativeLayout.LayoutParams(256, 256);
			loadingImageLayout.AddRule(LayoutRules.CenterInParent);
			this.LayoutParameters = loadingImageLayout;
		}
	}
}
