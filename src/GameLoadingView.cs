/*
 * Keeps one full-screen white text view, made from MainActivity's context on first use of Instance
 * and reused after that. Init puts back the Loading string, and ShowMessage swaps in other text,
 * as PuzzleManager does from the UI thread before cutting atlases.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JigsawPuzzlesPro
{
    /// <summary>
    /// Loading screen laid over the GL view while a puzzle is cached, cut and built.
    /// </summary>
    public class GameLoadingView : TextView
    {
        private static GameLoadingView instance;

        public static GameLoadingView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameLoadingView(MainActivity.Instance);
                }
                return instance;
            }
        }

        private GameLoadingView(Context context) : base(context)
        {
            SetBackgroundColor(Color.White);
            // Size is in raw pixels, so it does not scale with screen density.
            SetTextSize(ComplexUnitType.Px, 26);
            SetTextColor(Color.Argb(255, 26, 26, 26));
            Typeface = FontCache.Get("Futura.otf", context);
            Gravity = GravityFlags.Center;
            LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
        }

        public void Init()
        {
            Text = Context.Resources.GetText(Resource.String.Loading);
        }

        public void ShowMessage(string text)
        {
            Text = text;
        }
    }
}
