/*
 * xUnit tests that drive the app through the AppTest helpers and check what the screen, prefs,
 * files and output lines show. Start launches the app, Do sends scripted actions such as taps,
 * "back" or "net off", Output returns the lines an action prints, and WaitFor polls until a
 * condition holds. All tests share PuzzleDatabase.Instance, PlayerPrefs and the file host on port
 * 8765. The host-less test stops that host and restarts it in finally so later tests can still
 * download the catalogue.
 */
using System.IO;
using System.Linq;
using Android.App;
using Xunit;

namespace JigsawPuzzlesPro.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartLoadsTheServedCatalogueAndShowsTheCategories()
        {
            Start();
            // The grid is filled only once the served catalogue has loaded, so the test waits
            // until it holds three children before checking the database.
            WaitFor(() => Grid().ChildCount == 3);
            Assert.Equal(6, PuzzleDatabase.Instance.Puzzles.Count);
            Assert.Empty(PuzzleDatabase.Instance.SavedPuzzles);
            Assert.Equal(16, PuzzleDatabase.Instance.FinishedPuzzles.Length);
            Assert.Equal(1, PlayerPrefs.GetInt("music", 0));
            Assert.Equal(0, PlayerPrefs.GetInt("noads", 1));
            Assert.True(File.Exists(Path.Combine(DataDir, "files", "jsdatabase.jgw")));
        }

        [Fact]
        public void StartWithoutTheHostShowsLoadingThenAnEarlierDownload()
        {
            // With the host stopped and nothing downloaded yet, the first start can only show the
            // loading message.
            Storage.FileHost.Stop();
            try
            {
                Start();
                Assert.Contains("TextMessage \"Loading...\"", Screen());

                // Starting once with the host up saves a download; the next start, after the host
                // stops again, must fall back to that saved copy instead of showing "Loading...".
                Storage.FileHost.Start(Path.Combine(System.AppContext.BaseDirectory, "files"), 8765);
                Start();
                Storage.FileHost.Stop();
                Start();
                WaitFor(() => Grid().ChildCount == 3);
                Assert.DoesNotContain("Loading", Screen());
            }
            finally
            {
                Storage.FileHost.Start(Path.Combine(System.AppContext.BaseDirectory, "files"), 8765);
            }
        }

        [Fact]
        public void MenuPagesSayNoInternetWithTheNetworkOff()
        {
            Start();
            // Menu button 0 and button 2 each show their own no-internet text; once the network is
            // back, button 1 refills the grid and no message remains.
            Do("net off", "tap MenuButtonView 0");
            Assert.Contains("TextMessage \"No internet connection.\"", Screen());
            Do("tap MenuButtonView 2");
            Assert.Contains("No internet connection: new puzzles need it.", Screen());
            Do("net on", "tap MenuButtonView 1");
            WaitFor(() => Grid().ChildCount == 3);
            Assert.DoesNotContain("TextMessage", Screen());
        }

        [Fact]
        public void RatePromptShowsFromFivePlaysAtMostFourTimesAndNeverOnceRated()
        {
            Start();
            Assert.Null(Find<MessageDialog>());
            PlayerPrefs.SetInt("playcount", 5);
            for (int shown = 1; shown <= 5; shown++)
            {
                // Each restart must read the saved play count, so the loop waits until the prefs
                // file holds it. Passes 1 to 4 expect the prompt and pass 5 does not.
                WaitFor(() => File.ReadAllText(Path.Combine(DataDir, "files", "jsprefs.bin")).Contains("\"playcount\":5"));
                Start();
                Assert.Equal(shown <= 4, Screen().Contains("Please rate us"));
            }

            // Clearing the shown count means the final start can only skip the prompt because of
            // the "rated" flag.
            PlayerPrefs.SetInt("rateappshown", 0);
            Do("tap MenuButtonView 4", "tap SettingsCustomButton 2");
            Assert.Contains("activity started: android.intent.action.VIEW https://play.google.com/", string.Join("\n", Output("tap Rate")));
            WaitFor(() => File.ReadAllText(Path.Combine(DataDir, "files", "jsprefs.bin")).Contains("\"rated\":1"));
            Start();
            Assert.Null(Find<MessageDialog>());
        }

        [Fact]
        public void BackIsSwallowedByADialogAndDoesNothingOnTheMenu()
        {
            Start();
            string menu = Screen();
            Do("back");
            Assert.Equal(menu, Screen());

            // Back while the rate dialog is open leaves the dialog up; only "Later" closes it.
            Do("tap MenuButtonView 4", "tap SettingsCustomButton 2", "back");
            Assert.NotNull(Find<MessageDialog>());
            Do("tap Later");
            Assert.Null(Find<MessageDialog>());
        }

        [Fact]
        public void SettingsSwitchesKeepThePrefsAndTheTilesShowTheCounts()
        {
            Start();
            // A finished count of 4 at index 11 must appear as "4" under the stat_cats tile.
            PuzzleDatabase.Instance.FinishedPuzzles[11] = 4;
            Do("tap MenuButtonView 4");
            Assert.Contains("ImageView [stat_cats]\n      TextView \"4\"", Screen());

            // The first tap on settings button 0 stops the music and saves 0; the second tap plays
            // it again and saves 1.
            Assert.Contains("music stopped at", Output("tap SettingsCustomButton 0").Single());
            Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
            Assert.Contains("settings_bt_music_off", Screen());
            Assert.Equal("music playing: gameMusic.mp3", Output("tap SettingsCustomButton 0").Single());
            Assert.Equal(1, PlayerPrefs.GetInt("music", 0));

            Do("tap SettingsCustomButton 1");
            Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
            Assert.True(AudioManager.Instance.audioMuted);
        }

        [Fact]
        public void PauseStopsTheMusicAndResumeStartsItAgain()
        {
            Start();
            Assert.Contains("music stopped at", Output("pause").Single());
            Assert.Equal("music playing: gameMusic.mp3", Output("resume").Single());
        }

        [Fact]
        public void PushMessageBecomesASystemNotification()
        {
            Start();
            // The text before and after "|" becomes the notification's title and body, printed
            // joined by " | ".
            Assert.Equal("notification 0: Sale | New puzzles today", Output("push Sale|New puzzles today").Single());
            // A data-only message has no notification part: nothing is posted, and nothing throws.
            new MyFirebaseListenerService().OnMessageReceived(new Firebase.Messaging.RemoteMessage(null, null));
            Assert.Empty(Output("push"));
        }
    }
}
