/*
 * Builds the GLES 2.0 surface the puzzle is drawn on and sizes it beside a left strip that is a
 * tenth of the usable height, lowering that height when ads are shown. The renderer gets the same
 * pixel size as the view's layout, so its viewport and matrix match the area on screen.
 */
using Android.Content;
using Android.Opengl;
using Android.Widget;

namespace JigsawPuzzlesPro
{
    public class PuzzleGLSurfaceView : GLSurfaceView
    {
        public static PuzzleGLSurfaceView Instance;


        public PuzzleGLSurfaceView(Context context, bool showingAds) : base(context)
        {
            // Must be called before SetRenderer, since the renderer calls GLES20 functions.
            this.SetEGLContextClientVersion(2);

            Instance = this;

            RelativeLayout.LayoutParams backgroundParams;
            int shift = 0;
            if (!showingAds)
            {
                backgroundParams = new RelativeLayout.LayoutParams((int)(MainActivity.Instance.screenWidth - MainActivity.Instance.screenHeight * 0.1f), MainActivity.Instance.screenHeight);
            }
            else
            {

                // Ad height in dp, chosen by screen height and converted to pixels with xdpi /
                // 160; at xdpi 320 and 600 dp the shift is 100 px.
                if (MainActivity.Instance.screenHeightDp <= 400) shift = (int)(32 * MainActivity.Instance.xdpi / 160f);
                else if (MainActivity.Instance.screenHeightDp <= 720) shift = (int)(50 * MainActivity.Instance.xdpi / 160f);
                else shift = (int)(90 * MainActivity.Instance.xdpi / 160f);
                backgroundParams = new RelativeLayout.LayoutParams((int)(MainActivity.Instance.screenWidth - (MainActivity.Instance.screenHeight - shift) * 0.1f), MainActivity.Instance.screenHeight - shift);

            }
            // The left margin equals the width removed from the view, so the view reaches the
            // right edge of the screen.
            backgroundParams.LeftMargin = (int)((MainActivity.Instance.screenHeight - shift) * 0.1f);
            backgroundParams.TopMargin = 0;
            LayoutParameters = backgroundParams;

            PuzzleGLRenderer puzzleRenderer = new PuzzleGLRenderer(context, (int)(MainActivity.Instance.screenWidth - (MainActivity.Instance.screenHeight - shift) * 0.1f), MainActivity.Instance.screenHeight - shift);
            this.SetRenderer(puzzleRenderer);
            // Frames are drawn only when a render is requested rather than continuously.
            RenderMode = Rendermode.WhenDirty;
        }
    }
}
