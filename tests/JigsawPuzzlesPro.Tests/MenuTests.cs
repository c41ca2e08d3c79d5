/*
 * Menu tests drive the catalogue screens with tap and item commands. They check which puzzles a
 * page offers by counting the grid's children, or by reading the id of the puzzle held by the open
 * preview. The counts and ids they expect come from the catalogue file that the test host serves
 * to every test.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace JigsawPuzzlesPro.Tests
{
    public class MenuTests : AppTest
    {
        /// <summary>
        /// Reads the private puzzle field of the open preview by reflection, so it throws when no
        /// ProductView is shown.
        /// </summary>
        static int PreviewedPuzzle()
        {
            ProductView preview = Find<ProductView>();
            return ((Puzzle)typeof(ProductView).GetField("puzzle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview)).PuzzleId;
        }

        [Fact]
        public void ACategoryShowsOnlyItsPuzzlesWithTheirThumbnails()
        {
            Start();
            WaitFor(() => Grid().ChildCount == 3);
            Do("item 1");
            // Waits on the screen text because thumbnails load asynchronously; two ImageViews at
            // 200x150 mean both puzzles of this category are listed and their images arrived.
            WaitForScreen(screen => screen.Split('\n').Count(l => l.Contains("ImageView [200x150]")) == 2);
            Do("item 1");
            WaitFor(() => Find<ProductView>() != null);
            Assert.Equal(4, PreviewedPuzzle());
        }

        [Fact]
        public void APieceCountShowsOnlyThePuzzlesOfThatCount()
        {
            Start();
            Do("tap MenuButtonView 1");
            WaitFor(() => Grid().ChildCount == 3);
            Do("item 2");
            WaitFor(() => Grid().ChildCount == 2);
            Do("item 0");
            Assert.Equal(3, PreviewedPuzzle());
        }

        [Fact]
        public void NewPuzzlesListsEveryPuzzleNewestFirst()
        {
            Start();
            Do("tap MenuButtonView 2");
            WaitFor(() => Grid().ChildCount == 6);
            Do("item 0");
            // The page lists puzzles newest first, so item i is puzzle 6 - i: item 0 is 6 and item
            // 5 is 1.
            Assert.Equal(6, PreviewedPuzzle());
            Do("back", "item 5");
            Assert.Equal(1, PreviewedPuzzle());
        }

        [Fact]
        public void PreviewOffersStartOrBuyAndClosesOnATouchBesideThePicture()
        {
            Start();
            Do("tap MenuButtonView 2");
            WaitFor(() => Grid().ChildCount == 6);
            Do("item 5");
            WaitForScreen(screen => screen.Contains("Button \"Start\""));
            // A tap on the ProductView itself, outside its picture, must close the preview.
            Do("tap ProductView");
            Assert.Null(Find<ProductView>());

            // Item 2 is puzzle 4, which is not free, so the preview offers Buy instead of Start.
            Do("item 2");
            WaitForScreen(screen => screen.Contains("Button \"Buy"));
            Assert.Equal(4, PreviewedPuzzle());
            Do("back");
            Assert.Null(Find<ProductView>());
        }

        [Fact]
        public void PreviewWhoseImageCannotBeServedShowsTheError()
        {
            Start();
            Do("tap MenuButtonView 2");
            WaitFor(() => Grid().ChildCount == 6);
            // With the host stopped, the preview image cannot be fetched, so the error dialog must
            // appear.
            Storage.FileHost.Stop();
            try
            {
                Do("item 3");
                WaitForScreen(screen => screen.Contains("The image could not be loaded."));
                Do("tap OK");
                Assert.Null(Find<MessageDialog>());
            }
            finally
            {
                // Restarted here because the static constructor that first started the host does
                // not run again for later tests.
                Storage.FileHost.Start(Path.Combine(System.AppContext.BaseDirectory, "files"), 8765);
            }
        }

        [Fact]
        public void MyPuzzlesListsSavedGamesAndALongPressDeletesOne()
        {
            Start();
            Do("tap MenuButtonView 3");
            Assert.Contains("You have no saved puzzles yet.", Screen());

            // Saved straight through the manager; the page is then opened again so that the saved
            // list is read anew.
            SaveLoadManager.Instance.SavePuzzle(PuzzleDatabase.Instance.Puzzles[2]).Wait();
            Do("tap MenuButtonView 3");
            WaitForScreen(screen => screen.Contains("ImageView [200x150]"));
            // Url of a saved puzzle is a local file, and deleting the puzzle must also remove it.
            string image = PuzzleDatabase.Instance.SavedPuzzles[0].Url;
            Assert.True(File.Exists(image));

            Do("hold 0");
            Assert.Contains("Delete this puzzle?", Screen());
            Do("tap No");
            Assert.Single(PuzzleDatabase.Instance.SavedPuzzles);

            Do("hold 0", "tap Yes");
            WaitForScreen(screen => screen.Contains("You have no saved puzzles yet."));
            Assert.False(File.Exists(image));
            Assert.Empty(PuzzleDatabase.Instance.SavedPuzzles);
        }
    }
}
