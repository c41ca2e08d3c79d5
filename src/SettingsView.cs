/*
 * Lays out the settings screen in absolute coordinates derived from the screen size. A top band
 * holds five SettingsCustomButtons in a row; the area below holds a grid of sixteen
 * SettingsStatImage tiles. Content starts at x = 20% of the screen height, the same as SideView's
 * width of screenHeight / 5. The music and audio actions toggle their icon and then choose an
 * AudioManager call from the stored preference.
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
    public class SettingsView : RelativeLayout
	{
        private SettingsCustomButton buyNoAds;
        private SettingsCustomButton buyFullGame;

        private SettingsCustomButton musicButton;
        private SettingsCustomButton audioButton;
        private SettingsCustomButton rateUsButton;

        #region Constructor

        /// <summary>
        /// Each call to Init adds a full new set of children, so calling Init again on a built view
        /// duplicates everything.
        /// </summary>
        public SettingsView(Context context, MainView mainView) : base(context)
        {
            Init(context, mainView);
        }

        #endregion

        #region Init

        public void Init(Context context, MainView mainView)
        {
            // The usable width is the space to the right of the side strip; for 1920×1080, x = 216
            // and w = 1704.
            float w = MainActivity.Instance.screenWidth - MainActivity.Instance.screenHeight * 0.2f;
            // The top band is 20% of the height and the grid area 80% (1080 → 216 and 864).
            float rTopHeight = MainActivity.Instance.screenHeight * 0.2f;
            float rBottomHeight = MainActivity.Instance.screenHeight * 0.8f;
            float x = MainActivity.Instance.screenHeight * 0.2f;


            // The gap between top buttons is 1.5% of w (1704 → about 25.6).
            float space = w * 0.015f;

            // The row has six gaps. The rest of the width is split as 2 × 384 + 3 × 543 = 2397 of
            // 2400 parts, so the buttons nearly fill it: (1704 − 153.4) × 543 / 2400 ≈ 350.8 px
            // each, and ×384/2400 ≈ 248.1 px for the two control buttons.
            float btnBuyWidth = (w - 6 * space) * 543.0f / 2400.0f;
            float btnControllerWidth = (w - 6 * space) * 384.0f / 2400.0f;


            // The lambda reads musicButton when the click fires, by which time the field has been
            // assigned. Each top button spans from y = space to rTopHeight − 2 × space.
            musicButton = new SettingsCustomButton(() =>
            {
                musicButton.Toggle();

                // The branch follows the stored "music" value (default 1), not the button's own
                // flag: with 1 the music is stopped, otherwise it is started.
                if (PlayerPrefs.GetInt("music", 1) == 1)
                    AudioManager.Instance.StopMusic();
                else
                    AudioManager.Instance.StartMusic();

            },
         Resource.Drawable.settings_bt_music_on,
         Resource.Drawable.settings_bt_music_off,
         PlayerPrefs.GetInt("music", 1) == 1,
             new RectF(x + space, space, x + space + btnControllerWidth, rTopHeight - 2 * space), context);

            // Sits just right of the music button: its left edge is x + 2 × space + one control
            // width.
            audioButton = new SettingsCustomButton(() =>
            {
                audioButton.Toggle();

                // Same pattern for "audio": a stored 1 mutes and anything else unmutes.
                if (PlayerPrefs.GetInt("audio", 1) == 1)
                    AudioManager.Instance.MuteAudio();
                else
                    AudioManager.Instance.UnmuteAudio();
            },

            Resource.Drawable.settings_bt_audio_on,
            Resource.Drawable.settings_bt_audio_off,
            PlayerPrefs.GetInt("audio", 1) == 1,
            new RectF(x + 2 * space + btnControllerWidth, space, x + 2 * space + 2 * btnControllerWidth, rTopHeight - 2 * space), context);


            // This button and the two purchase buttons use the same drawable for on and off and
            // are never toggled, so they keep one image.
            rateUsButton = new SettingsCustomButton(() =>
            {
                GameManager.Instance.RateAppSettings();
            },
          Resource.Drawable.settings_rate_us,
          Resource.Drawable.settings_rate_us,
          true,
              new RectF(x + 3 * space + 2 * btnControllerWidth, space, x + 3 * space + 2 * btnControllerWidth + btnBuyWidth, rTopHeight - 2 * space), context);

            // Fourth slot: starts after three gaps, two control widths and one buy width.
            buyNoAds = new SettingsCustomButton(() =>
            {
                BillingManager.Instance.BuyNoAds();
            },
              Resource.Drawable.settings_no_ads,
              Resource.Drawable.settings_no_ads,
              true,
                  new RectF(x + 4 * space + 2 * btnControllerWidth + btnBuyWidth, space, x + 4 * space + 2 * btnControllerWidth + 2 * btnBuyWidth, rTopHeight - 2 * space), context);

            // Fifth slot: its right edge lies at x + 5 × space + 2 control widths + 3 buy widths,
            // leaving room for the sixth gap.
            buyFullGame = new SettingsCustomButton(() =>
            {
                BillingManager.Instance.BuyFullGame();
            },
                  Resource.Drawable.settings_full_game,
                  Resource.Drawable.settings_full_game,
                  true,

                  new RectF(x + 5 * space + 2 * btnControllerWidth + 2 * btnBuyWidth, space, x + 5 * space + 2 * btnControllerWidth + 3 * btnBuyWidth, rTopHeight - 2 * space), context);

            AddView(musicButton);
            AddView(audioButton);
            AddView(rateUsButton);
            AddView(buyNoAds);
            AddView(buyFullGame);



            // Grid gaps are 3% of w (1704 → about 51.1).
            float statSpace = w * 0.03f;

            // Five columns with six gaps and four rows with five gaps: statW = (1704 − 306.7) ×
            // 0.2 ≈ 279.5 and statH = (864 − 255.6) × 0.25 ≈ 152.1.
            float statW = (w - 6 * statSpace) * 0.2f;
            float statH = (rBottomHeight - 5 * statSpace) * 0.25f;

            // The rows hold 3, 4, 5 and 4 tiles: indices 0–2, 3–6, 7–11 and 12–15. Tile k shows
            // FinishedPuzzles[k].
            SettingsStatImage[] stats = new SettingsStatImage[16];
            // A tile at column c and row r starts at left x + (c+1) × statSpace + c × statW and
            // top rTopHeight + (r+1) × statSpace + r × statH.
            stats[0] = new SettingsStatImage(context, new RectF(x + statSpace, rTopHeight + statSpace, x + statSpace + statW, rTopHeight + statSpace + statH), Resource.Drawable.stat_number, 0);
            stats[1] = new SettingsStatImage(context, new RectF(x + 2 * statSpace + statW, rTopHeight + statSpace, x + 2 * statSpace + 2 * statW, rTopHeight + statSpace + statH), Resource.Drawable.stat_time, 1);
            stats[2] = new SettingsStatImage(context, new RectF(x + 3 * statSpace + 2 * statW, rTopHeight + statSpace, x + 3 * statSpace + 3 * statW, rTopHeight + statSpace + statH), Resource.Drawable.stat_n1, 2);
            stats[3] = new SettingsStatImage(context, new RectF(x + statSpace, rTopHeight + 2 * statSpace + statH, x + statSpace + statW, rTopHeight + 2 * statSpace + 2 * statH), Resource.Drawable.stat_n2, 3);
            stats[4] = new SettingsStatImage(context, new RectF(x + 2 * statSpace + statW, rTopHeight + 2 * statSpace + statH, x + 2 * statSpace + 2 * statW, rTopHeight + 2 * statSpace + 2 * statH), Resource.Drawable.stat_n3, 4);
            stats[5] = new SettingsStatImage(context, new RectF(x + 3 * statSpace + 2 * statW, rTopHeight + 2 * statSpace + statH, x + 3 * statSpace + 3 * statW, rTopHeight + 2 * statSpace + 2 * statH), Resource.Drawable.stat_n4, 5);
            stats[6] = new SettingsStatImage(context, new RectF(x + 4 * statSpace + 3 * statW, rTopHeight + 2 * statSpace + statH, x + 4 * statSpace + 4 * statW, rTopHeight + 2 * statSpace + 2 * statH), Resource.Drawable.stat_men, 6);
            stats[7] = new SettingsStatImage(context, new RectF(x + statSpace, rTopHeight + 3 * statSpace + 2 * statH, x + statSpace + statW, rTopHeight + 3 * statSpace + 3 * statH), Resource.Drawable.stat_monumeents, 7);
            stats[8] = new SettingsStatImage(context, new RectF(x + 2 * statSpace + statW, rTopHeight + 3 * statSpace + 2 * statH, x + 2 * statSpace + 2 * statW, rTopHeight + 3 * statSpace + 3 * statH), Resource.Drawable.stat_places, 8);
            stats[9] = new SettingsStatImage(context, new RectF(x + 3 * statSpace + 2 * statW, rTopHeight + 3 * statSpace + 2 * statH, x + 3 * statSpace + 3 * statW, rTopHeight + 3 * statSpace + 3 * statH), Resource.Drawable.stat_christmas, 9);
            stats[10] = new SettingsStatImage(context, new RectF(x + 4 * statSpace + 3 * statW, rTopHeight + 3 * statSpace + 2 * statH, x + 4 * statSpace + 4 * statW, rTopHeight + 3 * statSpace + 3 * statH), Resource.Drawable.stat_sea_life, 10);
            stats[11] = new SettingsStatImage(context, new RectF(x + 5 * statSpace + 4 * statW, rTopHeight + 3 * statSpace + 2 * statH, x + 5 * statSpace + 5 * statW, rTopHeight + 3 * statSpace + 3 * statH), Resource.Drawable.stat_cats, 11);
            stats[12] = new SettingsStatImage(context, new RectF(x + statSpace, rTopHeight + 4 * statSpace + 3 * statH, x + statSpace + statW, rTopHeight + 4 * statSpace + 4 * statH), Resource.Drawable.stat_dogs, 12);
            stats[13] = new SettingsStatImage(context, new RectF(x + 2 * statSpace + statW, rTopHeight + 4 * statSpace + 3 * statH, x + 2 * statSpace + 2 * statW, rTopHeight + 4 * statSpace + 4 * statH), Resource.Drawable.stat_horses, 13);
            stats[14] = new SettingsStatImage(context, new RectF(x + 3 * statSpace + 2 * statW, rTopHeight + 4 * statSpace + 3 * statH, x + 3 * statSpace + 3 * statW, rTopHeight + 4 * statSpace + 4 * statH), Resource.Drawable.stat_various, 14);
            stats[15] = new SettingsStatImage(context, new RectF(x + 4 * statSpace + 3 * statW, rTopHeight + 4 * statSpace + 3 * statH, x + 4 * statSpace + 4 * statW, rTopHeight + 4 * statSpace + 4 * statH), Resource.Drawable.stat_my_puzzles, 15);

            // The bound of 16 matches the array length, so every tile is added.
            for (int k = 0; k < 16; k++)
                AddView(stats[k]);
        }

		#endregion
	}
}
