/*
 * Drives the app's screen flow from a lazily created singleton. Init runs the startup sequence: it
 * loads preferences, shows a splash view, starts audio and billing, awaits the puzzle database and
 * then replaces everything with the main menu. Starting a puzzle clears the root layout and
 * creates a fresh PuzzleManager and GL surface view. It then shows a loading view and loads the
 * puzzle data on a separate thread, and loading errors lead back to the menu through QuitToMenu.
 * Every screen is a child of MainActivity.Rlayout, and HandleBackButton inspects those children to
 * decide what the back key does.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Threading;
using Android.Util;
using Android.Opengl;

namespace JigsawPuzzlesPro
{
	public class GameManager
	{
		private static GameManager instance;
		/// <summary>
		/// Connectivity snapshot taken once during Init by CheckConnection; CheckInternetConnection
		/// queries the system again each time instead of reading this.
		/// </summary>
		bool isConnected;
		SplashView splashView;
		MenuView menuView;
		public Android.OS.Handler UiHandler;

		private GameManager()
		{
		}

        /// <summary>
        /// Created on first access; the constructor is private, so this property is the only way to
        /// obtain the object.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameManager();

                return instance;
            }
        }

		/// <summary>
		/// Startup order matters: PlayerPrefs must exist before CheckRateApp and the audio flags
		/// are read, and the menu appears only after the database task completes. Because the
		/// method is async, control returns to the caller at the first await while the splash stays
		/// on screen.
		/// </summary>
		public async void Init()
		{
			Reporter.LogAction("GameManager.Init");
			try
			{
				// Screen dimensions are gathered before any view is created.
				MainActivity.Instance.GetScreenDimensions();
				InitializePrefs();

				ShowSplashScreen();

				AudioManager audioManager = new AudioManager();
				audioManager.Init();
                BillingManager.Instance.Init();

				CheckConnection();
				// Awaited so that the main menu is built only once the database is available.
				await PuzzleDatabase.Instance.Init();
				ShowMainMenu();
                CheckRateApp();
			}
			catch (System.Exception e)
			{
				Reporter.LogError(e);
				// Any failure in the sequence is logged, and dismissing the error dialog still
				// opens the main menu, so the app does not remain on the splash screen.
				MessageDialog.ShowError(e.Message, () => ShowMainMenu());
			}
		}

        /// <summary>
        /// The automatic prompt is considered only once the stored "playcount" has reached 5; with
        /// fewer plays, or none recorded (default 0), nothing happens.
        /// </summary>
        private void CheckRateApp()
        {
            if (PlayerPrefs.GetInt("playcount", 0) < 5)
            {
                return;
            }
            ShowRateApp();
        }

        /// <summary>
        /// Skipped for good once "rated" exists. Otherwise the counter is checked before each
        /// showing and incremented afterwards, so values 0 to 3 allow it. After the fourth showing
        /// the counter is 4, 4 &gt; 3 holds, and it never appears automatically again.
        /// </summary>
        public void ShowRateApp()
        {
            if (PlayerPrefs.HasInt("rated"))
            {
                return;
            }
            if (PlayerPrefs.GetInt("rateappshown", 0) > 3)
            {
                return;
            }
            // Declared as null before the lambdas so both closures capture the variable and see
            // the dialog assigned a few lines later.
            MessageDialog msgRate = null;
            Action action1 = () =>
            {
                MainActivity.RemoveFromMainView(msgRate);
            };
            Action action2 = () =>
            {
                MainActivity.RemoveFromMainView(msgRate);
                RateApp();
            };
            msgRate = new MessageDialog(MainActivity.Instance, Resource.Layout.MessagePrefab, MainActivity.Instance.Resources.GetText(Resource.String.rateText), null, MainActivity.Instance.Resources.GetText(Resource.String.cancelText), MainActivity.Instance.Resources.GetText(Resource.String.rateButtonTxt), null, action1, action2);
            MainActivity.AddToMainView(msgRate);
            // Counted when shown, whichever choice the player then makes.
            PlayerPrefs.SetInt("rateappshown", PlayerPrefs.GetInt("rateappshown", 0) + 1);
        }

        /// <summary>
        /// Same dialog as ShowRateApp but without the "rated" and count checks, so it can always be
        /// opened. It still increments "rateappshown", which uses up automatic prompts.
        /// </summary>
        public void RateAppSettings()
        {
            MessageDialog msgRate = null;
            Action action1 = () =>
            {
                MainActivity.RemoveFromMainView(msgRate);
            };
            Action action2 = () =>
            {
                MainActivity.RemoveFromMainView(msgRate);
                RateApp();
            };
            msgRate = new MessageDialog(MainActivity.Instance, Resource.Layout.MessagePrefab, MainActivity.Instance.Resources.GetText(Resource.String.rateText), null, MainActivity.Instance.Resources.GetText(Resource.String.cancelText), MainActivity.Instance.Resources.GetText(Resource.String.rateButtonTxt), null, action1, action2);
            MainActivity.AddToMainView(msgRate);
            PlayerPrefs.SetInt("rateappshown", PlayerPrefs.GetInt("rateappshown", 0) + 1);
        }

        /// <summary>
        /// "rated" is stored before the store page is launched, so ShowRateApp stops prompting from
        /// this point on.
        /// </summary>
        private void RateApp()
        {
            Analytics.SendScreen("Rate App");
            PlayerPrefs.SetInt("rated", 1);
            var uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.velberia.jigsawpuzzlespro");
            // ActionView with a web URI lets the system choose the app that opens the store
            // listing.
            var intent = new Intent(Intent.ActionView, uri);
            MainActivity.Instance.StartActivity(intent);
        }

		private void ShowSplashScreen()
		{
			splashView = new SplashView(MainActivity.Instance, Resource.Layout.SplashScreen);
			MainActivity.AddToMainView(splashView);
		}

		/// <summary>
		/// Clears every child of the root layout, including the splash, a GL view or open dialogs,
		/// before requesting an interstitial ad. A new MenuView is built on every call.
		/// </summary>
		private void ShowMainMenu()
		{
			MainActivity.Rlayout.RemoveAllViews();
            AdManager.Instance.ShowInterstitial();
			if (splashView != null)
			{
				// Dropping the reference lets the removed splash view be collected.
				splashView = null;
			}
			menuView = new MenuView(MainActivity.Instance);
			MainActivity.AddToMainView(menuView);
		}

		private void CheckConnection()
		{
			ConnectivityManager connectivityManager = (ConnectivityManager)MainActivity.Instance.GetSystemService(Context.ConnectivityService);
			NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
			// ActiveNetworkInfo is null when no network is active, so the null test must come
			// before IsConnected.
			isConnected = (activeConnection != null) && (activeConnection.IsConnected);
		}

		public bool CheckInternetConnection()
		{
			ConnectivityManager connectivityManager = (ConnectivityManager)MainActivity.Instance.GetSystemService(Context.ConnectivityService);
			NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
			return (activeConnection != null) && (activeConnection.IsConnected);
		}

        #region Puzzle Methods
        public void CreateGLView(bool showingAds)
        {            
            MainActivity.AddToMainView(new PuzzleGLSurfaceView(MainActivity.Instance, showingAds));
        }

        /// <summary>
        /// Order: clear views and menu reference, force a collection to free the menu's memory,
        /// then create a new PuzzleManager. The object is not stored here; the later calls reach it
        /// through PuzzleManager.Instance.
        /// </summary>
        public void StartPuzzle(Puzzle puzzle)
        {
			MainActivity.Rlayout.RemoveAllViews();
			menuView = null;

			System.GC.Collect();
			new PuzzleManager();

            // Ads are shown only for puzzles without a ProductId and when the no-ads purchase is
            // absent. For example, ProductId null and NoAds false gives true; any ProductId gives
            // false.
            CreateGLView(puzzle.ProductId == null && !BillingManager.Instance.NoAds);

			MainActivity.AddToMainView(GameLoadingView.Instance);
			GameLoadingView.Instance.Init();
			// A plain thread is used because LoadPuzzle blocks on Wait() and Result. Its UI work
			// goes back through RunOnUiThread.
			new Thread(new ThreadStart(() => LoadPuzzle(puzzle))).Start();
        }

        public void StartSavedPuzzle(SavedPuzzle savedPuzzle)
        {
			MainActivity.Rlayout.RemoveAllViews();
            menuView = null;
			System.GC.Collect();
			new PuzzleManager();

            // The ad decision uses the catalogue entry for the saved puzzle's id, so that id must
            // be present in PuzzleDatabase.Puzzles or the indexer throws.
            CreateGLView(PuzzleDatabase.Instance.Puzzles[savedPuzzle.PuzzleId].ProductId == null && !BillingManager.Instance.NoAds);

			MainActivity.AddToMainView(GameLoadingView.Instance);
			GameLoadingView.Instance.Init();
			new Thread(new ThreadStart(() => LoadSavedPuzzle(savedPuzzle))).Start();
        }

        /// <summary>
        /// The renderer, buffer and manager are reset before StartPuzzle builds a new manager and
        /// view for the same catalogue entry; StartPuzzle clears the layout again.
        /// </summary>
        public void RestartPuzzle(int puzzleId)
        {
			MainActivity.Rlayout.RemoveAllViews();

			PuzzleGLRenderer.Instance.Reset();
			MultiBuffer.Instance.Reset();
			PuzzleManager.Instance.Reset();

			StartPuzzle(PuzzleDatabase.Instance.Puzzles[puzzleId]);
        }

        /// <summary>
        /// Runs on the worker thread started by StartPuzzle. A linear scan decides whether the
        /// puzzle is already cached. If not, it is saved first. Either way the record is read back
        /// from disk, so new and resumed puzzles reach PuzzleManager through the same
        /// LoadSavedPuzzle path.
        /// </summary>
        public void LoadPuzzle(Puzzle puzzle)
        {
            try
            {
                Analytics.SendScreen("Puzzle - " + puzzle.PuzzleId.ToString());
                bool isSaved = false;
                foreach(SavedPuzzle sp in PuzzleDatabase.Instance.SavedPuzzles)
                {
                    if(sp.PuzzleId == puzzle.PuzzleId)
                    {
                        isSaved = true;
                        break;
                    }
                }

                // If not saved on device, save it
                if(!isSaved)
                {
                    MainActivity.Instance.RunOnUiThread(() => GameLoadingView.Instance.ShowMessage(MainActivity.Instance.Resources.GetText(Resource.String.msgCaching)));
                    // Blocks this worker until saving finishes. SavePuzzle also appends to
                    // PuzzleDatabase.Instance.SavedPuzzles, so the next scan finds this id.
                    SaveLoadManager.Instance.SavePuzzle(puzzle).Wait();
                }

                PuzzleManager.Instance.LoadSavedPuzzle(SaveLoadManager.Instance.GetSavedPuzzle(puzzle.PuzzleId).Result);
            }
            catch(System.Exception e)
            {
				Reporter.LogError(e);
                // The dialog must be created on the UI thread; closing it returns to the menu.
                MainActivity.Instance.RunOnUiThread(() => MessageDialog.ShowError(e.Message, () => QuitToMenu()));
            }
        }

        /// <summary>
        /// The puzzle is paused only once PuzzleManager reports ready; audio is paused in every
        /// case.
        /// </summary>
        public void OnPause()
        {
            if (PuzzleManager.Instance.isReady)
            {
                PuzzleManager.Instance.OnPause();   
            }
            AudioManager.Instance.OnPause();
        }

        public void OnResume()
        {
            if (PuzzleManager.Instance.isReady)
            {
                PuzzleManager.Instance.OnResume();
            }
            AudioManager.Instance.OnResume();
        }

        /// <summary>
        /// Writes size zero bytes to "dummy" in the app files directory, replacing any existing
        /// file; size 0 leaves an empty file.
        /// </summary>
        public void CreateDummyFile(int size)
        {
            File.WriteAllBytes(MainActivity.Instance.FilesDir + "/dummy", new byte[size]);
        }

        /// <summary>
        /// Expects the per-puzzle record to exist already; any exception is shown in a dialog that
        /// leads back to the menu.
        /// </summary>
        public void LoadSavedPuzzle(SavedPuzzle puzzle)
        {
            try
            {
                Analytics.SendScreen("Puzzle - " + puzzle.PuzzleId.ToString());
                PuzzleManager.Instance.LoadSavedPuzzle(SaveLoadManager.Instance.GetSavedPuzzle(puzzle.PuzzleId).Result);
            }
            catch(System.Exception e)
            {
                MainActivity.Instance.RunOnUiThread(() => MessageDialog.ShowError(e.Message, () => QuitToMenu()));
            }
        }

        public void QuitToMenu()
        {
            MainActivity.Rlayout.RemoveAllViews();
			PuzzleGLRenderer.Instance.Reset();
            // MultiBuffer.Instance is checked for null here, while the renderer and manager
            // instances are used directly.
            if (MultiBuffer.Instance != null)
            {
                MultiBuffer.Instance.Reset();
            }
			PuzzleManager.Instance.Reset();

			ShowMainMenu();
        }

        public void RemoveMenuViews()
        {
            MainActivity.RemoveFromMainView(menuView);
            MainActivity.RemoveFromMainView(ButtonSelectionView.Instance);
        }
        #endregion

		/// <summary>
		/// Constructing PlayerPrefs loads the stored dictionary into its static storage, which
		/// every static PlayerPrefs call below reads. A missing "music" or "audio" key is written
		/// as 1 (on); a stored 0 means muted and any other value unmuted. The remaining keys get 0
		/// on first run. Each SetInt saves the whole dictionary.
		/// </summary>
		private void InitializePrefs()
    	{
			new PlayerPrefs();
			if (!PlayerPrefs.HasInt("music"))
            {
                PlayerPrefs.SetInt("music", 1);
                AudioManager.Instance.musicMuted = false;
            }
            else
            {
                AudioManager.Instance.musicMuted = PlayerPrefs.GetInt("music", 1) == 0;
            }

            if (!PlayerPrefs.HasInt("audio"))
            {
                PlayerPrefs.SetInt("audio", 1);
                AudioManager.Instance.audioMuted = false;
            }
            else
            {
                AudioManager.Instance.audioMuted = PlayerPrefs.GetInt("audio", 1) == 0;
            }

            if (!PlayerPrefs.HasInt("background"))
            {
                PlayerPrefs.SetInt("background", 0);
            }

            if (!PlayerPrefs.HasInt("noads"))
            {
                PlayerPrefs.SetInt("noads", 0);
            }

            if (!PlayerPrefs.HasInt("fullgame"))
            {
                PlayerPrefs.SetInt("fullgame", 0);
            }
		}

        /// <summary>
        /// Priority order: an open MessageDialog makes back do nothing. Otherwise the first
        /// ProductView is closed. Otherwise a loading view blocks back. Otherwise a ready puzzle
        /// view asks for confirmation. In any other state nothing happens. GetType().Equals matches
        /// exact types only, so subclasses are not recognised.
        /// </summary>
        public void HandleBackButton()
        {
            for (int i = 0; i < MainActivity.Rlayout.ChildCount; i++) {
                if (MainActivity.Rlayout.GetChildAt(i).GetType().Equals(typeof(MessageDialog)))
                {
                    return;
                }
            }

            for (int i = 0; i < MainActivity.Rlayout.ChildCount; i++)
            {
                if (MainActivity.Rlayout.GetChildAt(i).GetType().Equals(typeof(ProductView)))
                {
                    // Only one product view is removed per press.
                    MainActivity.Rlayout.RemoveViewAt(i);
                    return;
                }
            }

            for (int i = 0; i < MainActivity.Rlayout.ChildCount; i++)
            {
                if (MainActivity.Rlayout.GetChildAt(i).GetType().Equals(typeof(GameLoadingView)))
                {
                    return;
                }
            }

            for (int i = 0; i < MainActivity.Rlayout.ChildCount; i++)
            {
                if (MainActivity.Rlayout.GetChildAt(i).GetType().Equals(typeof(PuzzleGLSurfaceView)))
                {
                    if (PuzzleManager.Instance.isReady)
                    {
                        // Confirm return to menu
                        MessageDialog msgHome = null;
                        Action action1 = () =>
                        {
                            MainActivity.RemoveFromMainView(msgHome);
                        };
                        Action action2 = () =>
                        {
                            // Confirming hands the return to menu to PuzzleManager.ReturnToMenu.
                            PuzzleManager.Instance.ReturnToMenu();
                        };
                        msgHome = new MessageDialog(MainActivity.Instance, Resource.Layout.MessagePrefab, MainActivity.Instance.Resources.GetText(Resource.String.quitText), null, MainActivity.Instance.Resources.GetText(Resource.String.quitCancel), MainActivity.Instance.Resources.GetText(Resource.String.quitOkay), null, action1, action2);
                        MainActivity.AddToMainView(msgHome);
                        return;
                    }
                }
            }          
        }
	}
}
