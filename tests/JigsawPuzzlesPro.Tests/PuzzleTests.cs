/*
 * Puzzle tests open a catalogue puzzle and move its pieces with drag commands, using At to turn
 * board cells into screen pixels. They read the game's private state (the piece grid, the draw
 * list, the progress value) by reflection. The helpers build on each other: Tap and Place call
 * Uncover first so the touch lands on the intended piece, Spread parks every group away from the
 * picture so only a test's own moves can join pieces, and Solve turns and places every piece. The
 * static parked counter grows over all calls in the process, so each parked group gets a fresh
 * spot left of the board.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;
using Xunit;

namespace JigsawPuzzlesPro.Tests
{
    /// <summary>
    /// Plays puzzles through the device's gestures on the game's touch view.
    /// </summary>
    public class PuzzleTests : AppTest
    {
        static PuzzleManager Board => PuzzleManager.Instance;

        /// <summary>
        /// Looks up the field on the object's runtime type by exact name and throws when there is
        /// no such private instance field.
        /// </summary>
        protected static T Private<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// In these tests Pieces[1, 0] is the right neighbour of Pieces[0, 0] and Pieces[0, 1] the
        /// one below it, whatever cells the pieces lie in now.
        /// </summary>
        protected static Piece[,] Pieces => Private<Piece[,]>(Board, "grid");

        protected static float Progress => Private<float>(GameProgressBar.Instance, "progress");

        /// <summary>Starts catalogue puzzle id from the new puzzles page and waits for the board.</summary>
        protected void Play(int id)
        {
            Start();
            Do("tap MenuButtonView 2");
            WaitFor(() => Grid().ChildCount == 6);
            // The page lists ids newest first, so id 1 is item 5 and id 6 is item 0.
            Do("item " + (6 - id));
            WaitForScreen(screen => screen.Contains("Button \"Start\""));
            Do("tap Start");
            WaitFor(() => Board.isReady);
        }

        static string At(float x, float y)
        {
            // Screen point at the middle of cell (x, y): the 0.5 moves from the cell's corner to
            // its centre, then piece size, board zoom and pan are applied; with pWidth 100, scale
            // 1 and translate 0, cell 2 gives 250. InvariantCulture keeps a dot as the decimal
            // mark whatever the machine's culture.
            return ((x + 0.5f) * Board.pWidth * Board.puzzleScale + Board.puzzleTranslateX).ToString(CultureInfo.InvariantCulture) + " "
                + ((y + 0.5f) * Board.pHeight * Board.puzzleScale + Board.puzzleTranslateY).ToString(CultureInfo.InvariantCulture);
        }

        protected static void Tap(Piece piece)
        {
            Uncover(piece);
            // A drag that ends where it starts is how a tap is sent, and TurnTo counts on each
            // such tap turning the piece one step.
            Do("drag " + At(piece.xPos, piece.yPos) + " " + At(piece.xPos, piece.yPos));
        }

        /// <summary>A piece resting over this one in its cell is moved aside, so that a touch there picks this one.</summary>
        static void Uncover(Piece piece)
        {
            // Only pieces after the target in the board's draw list are searched, those that rest
            // over it; a piece of its own group is never moved.
            List<Piece> order = Private<List<Piece>>(Board, "pieces");
            Piece cover;
            // Checked again after each park because moving a cover changes positions; it stops
            // once no other group shares the piece's cell.
            while ((cover = order.Skip(order.IndexOf(piece) + 1).FirstOrDefault(p => p.xPos == piece.xPos && p.yPos == piece.yPos && p.group != piece.group)) != null)
            {
                MoveAside(cover);
            }
        }

        /// <summary>Parks the piece's group far off the picture, five cells from the last one parked, so it joins nothing.</summary>
        static void MoveAside(Piece other)
        {
            // Incremented first, so the first park goes to cell (-11, -6), the next to (-16, -6),
            // each five cells further left.
            parked++;
            Do("drag " + At(other.xPos, other.yPos) + " " + At(-6 - 5 * parked, -6));
        }

        /// <summary>
        /// Never reset, so later tests park further left; only the five-cell spacing matters.
        /// </summary>
        static int parked;

        /// <summary>Every piece parked apart, so that only the moves a test makes can join pieces.</summary>
        protected static void Spread()
        {
            // Each piece is uncovered first so that the drag picks it and not a piece lying above
            // it.
            foreach (Piece piece in Pieces)
            {
                Uncover(piece);
                MoveAside(piece);
            }
        }

        /// <summary>Drags the piece (and its group) to the cell; another group resting there is moved aside first.</summary>
        protected static void Place(Piece piece, int x, int y)
        {
            // A zero-length drag would count as a tap and turn the piece, so nothing is sent when
            // it is already there.
            if (piece.xPos == x && piece.yPos == y)
            {
                return;
            }
            Piece[,] pieces = Pieces;
            int dx = x - piece.xPos, dy = y - piece.yPos;
            // Cells the whole group will cover after the move, each member shifted by the same dx
            // and dy; moving a group at (0, 0) and (1, 0) with dx = 2 gives (2, 0) and (3, 0).
            List<(int, int)> cells = piece.group.list.Select(m => (m.xPos + dx, m.yPos + dy)).ToList();
            Piece other;
            // Any piece of another group in one of those cells is parked first, until none is
            // left, so the dropped group lands on empty cells.
            while ((other = pieces.Cast<Piece>().FirstOrDefault(p => cells.Contains((p.xPos, p.yPos)) && p.group != piece.group)) != null)
            {
                Uncover(other);
                MoveAside(other);
            }
            Uncover(piece);
            Do("drag " + At(piece.xPos, piece.yPos) + " " + At(x, y));
        }

        protected static void TurnTo(Piece piece, int rotation)
        {
            // At most four taps, one full turn; if the rotation still differs the assert fails
            // instead of the loop running forever.
            for (int taps = 0; taps < 4 && piece.rotation != rotation; taps++)
            {
                Tap(piece);
            }
            Assert.Equal(rotation, piece.rotation);
        }

        /// <summary>Every piece turned upright and dropped on its own cell of the picture.</summary>
        protected static void Solve()
        {
            // Turned before it is placed, since pieces join only at matching rotations; each piece
            // goes to its own x and y, which completes the picture.
            foreach (Piece piece in Pieces)
            {
                TurnTo(piece, 0);
                Place(piece, piece.x, piece.y);
            }
        }

        [Fact]
        public void StartingAPuzzleCachesItCutsAtlasesAndShowsTheBoard()
        {
            Play(1);
            string files = Path.Combine(DataDir, "files", "savedPuzzles");
            // The picture is cached under its id in two files, one with a t suffix, and atlas 1_0
            // is cut into Unfinished.
            Assert.True(File.Exists(Path.Combine(files, "1")) && File.Exists(Path.Combine(files, "1t")));
            Assert.True(File.Exists(Path.Combine(files, "Unfinished", "1_0")));
            Assert.True(Board.usingSingleBuffer);
            string screen = Screen();
            Assert.Contains("InGameMenu", screen);
            Assert.Contains("GameTouchView", screen);
            Assert.Contains("AdView", screen);
            Assert.DoesNotContain("GameLoadingView", screen);
            // Twelve distinct groups means every piece starts alone and the progress is still 0.
            Assert.Equal(12, Pieces.Cast<Piece>().Select(p => p.group).Distinct().Count());
            Assert.Equal(0f, Progress);
        }

        [Fact]
        public void PlayJoinsNeighboursAndCompletionCountsOnce()
        {
            Play(1);
            Spread();
            Piece a = Pieces[0, 0], b = Pieces[1, 0];
            TurnTo(a, 0);
            Place(a, 0, 0);
            TurnTo(b, 1);
            Place(b, 1, 0);
            // b is in the right cell but at rotation 1 against a's 0, so the two must not join.
            Assert.NotEqual(a.group, b.group);

            Place(b, 2, 1);
            TurnTo(b, 0);
            Assert.NotEqual(a.group, b.group);
            // b is turned upright away from a, then dropped into (1, 0); the join happens on that
            // drop and plays the success sound.
            List<string> sounds = Output("drag " + At(2, 1) + " " + At(1, 0));
            Assert.Contains("sound: success.mp3", sounds);
            Assert.Equal(a.group, b.group);
            Assert.False(a.rightCheck || b.leftCheck);
            // Progress is joins made over joins needed: 12 pieces need 11 joins, so one join gives
            // (12 - 11) / 11, about 0.091.
            Assert.Equal((12 - Pieces.Cast<Piece>().Select(p => p.group).Distinct().Count()) / 11f, Progress, 3);

            // Dragging a's cell moves the whole group, so b follows from row 0 to row 1.
            Do("drag " + At(0, 0) + " " + At(0, 1));
            Assert.Equal(1, b.yPos);

            Solve();
            Assert.Equal(1f, Progress);
            Assert.Equal(1, PuzzleDatabase.Instance.FinishedPuzzles[11]);
            Assert.Equal(1, PlayerPrefs.GetInt("playcount", 0));
            // Dragging the finished picture away and back must not count the finish a second time,
            // so the count at index 11 stays 1.
            Do("drag " + At(0, 0) + " " + At(1, 1), "drag " + At(1, 1) + " " + At(0, 0));
            Assert.Equal(1, PuzzleDatabase.Instance.FinishedPuzzles[11]);
        }

        [Fact]
        public void PiecesJoinOnlyWithTheSameRotationInTheCellThatRotationGives()
        {
            Play(1);
            Spread();
            Piece a = Pieces[0, 0], right = Pieces[1, 0], below = Pieces[0, 1];
            TurnTo(a, 1);
            Place(a, 1, 2);
            TurnTo(right, 0);
            Place(right, 1, 1);
            // Same cell, but rotation 0 against a's 1, so there is no join.
            Assert.NotEqual(a.group, right.group);
            // Turned a quarter, the right neighbour sits above.
            TurnTo(right, 1);
            // Turning in place is enough to join; no drag is sent.
            Assert.Equal(a.group, right.group);

            // and the one below sits to the right, not to the left.
            TurnTo(below, 1);
            Place(below, 0, 2);
            // Left of a is the wrong side for the lower neighbour at this rotation.
            Assert.NotEqual(a.group, below.group);
            Place(below, 2, 2);
            Assert.Equal(a.group, below.group);
        }

        [Fact]
        public void PanAndPinchMoveAndZoomTheBoard()
        {
            Play(1);
            float x = Board.puzzleTranslateX;
            // The drag starts at 5,5 and pans the board instead of moving a piece, so translateX
            // grows by exactly the drag's 100 pixels.
            Do("drag 5 5 105 5");
            Assert.Equal(x + 100, Board.puzzleTranslateX, 1);
            Assert.True(PuzzleGLRenderer.Instance.isMatrixChanged || PuzzleGLRenderer.Instance.texturesLoaded);
            Do("pinch 900 5 2");
            Assert.Equal(2f, Board.puzzleScale, 1);
        }

        [Fact]
        public void HomeSavesTheGameAndMyPuzzlesResumesItAsItWas()
        {
            Play(2);
            Spread();
            Piece a = Pieces[0, 0], b = Pieces[1, 0];
            TurnTo(a, 2);
            Place(a, 3, 2);
            TurnTo(b, 2);
            Place(b, 2, 2);
            // Cell, rotation and group size of each piece in grid order, compared again after the
            // game is resumed.
            var before = Pieces.Cast<Piece>().Select(p => (p.xPos, p.yPos, p.rotation, p.group.list.Count)).ToList();

            Do("back");
            Assert.Contains("Quit to the menu?", Screen());
            int interstitials = Android.Gms.Ads.InterstitialAd.InterstitialLoadRequests;
            Do("tap Yes");
            Assert.NotNull(Find<MenuView>());
            // Quitting to the menu makes exactly one new interstitial load request, counted
            // against the static counter's earlier value.
            Assert.Equal(interstitials + 1, Android.Gms.Ads.InterstitialAd.InterstitialLoadRequests);

            Do("tap MenuButtonView 3");
            // The game just quit is the only saved puzzle.
            WaitFor(() => Grid().ChildCount == 1);
            Do("item 0");
            WaitFor(() => Board.isReady);
            Assert.Equal(before, Pieces.Cast<Piece>().Select(p => (p.xPos, p.yPos, p.rotation, p.group.list.Count)).ToList());
        }

        [Fact]
        public void BackDuringLoadingDoesNothing()
        {
            Start();
            Do("tap MenuButtonView 2");
            WaitFor(() => Grid().ChildCount == 6);
            Do("item 5");
            WaitFor(() => Find<ProductView>() != null && Find<Android.Widget.Button>() != null);
            DeviceHost.Run(() =>
            {
                // The touch and Back are sent in a single DeviceHost.Run call, so Back arrives
                // while loading is still under way; the loading view must stay and no dialog may
                // open.
                Find<ProductView>().GetChildAt(1).DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, new float[] { 1 }, new float[] { 1 }));
                MainActivity.Instance.OnBackPressed();
                Assert.NotNull(Find<GameLoadingView>());
                Assert.Null(Find<MessageDialog>());
            });
            WaitFor(() => Board.isReady);
        }

        [Fact]
        public void PauseSavesTheBoardAndResumeReloadsItsTextures()
        {
            Play(1);
            Piece a = Pieces[2, 2];
            // Moves piece [2, 2] to cell (0, 0) so the saved game has a known value, and pause
            // must have written it before the save is read.
            Place(a, 0, 0);
            Do("pause");
            SavedPuzzle saved = SaveLoadManager.Instance.GetSavedPuzzle(1).Result;
            Assert.Equal(0, saved.gameData.PieceXPos[2, 2]);
            Assert.Equal(0, saved.gameData.PieceYPos[2, 2]);
            Do("resume");
            // Resume drops the textures at once; they and the buffers are rebuilt later, hence the
            // wait.
            Assert.False(PuzzleGLRenderer.Instance.texturesLoaded);
            WaitFor(() => PuzzleGLRenderer.Instance.texturesLoaded && PuzzleGLRenderer.Instance.buffersCreated);
        }

        [Fact]
        public void ABigPictureUsesTwoAtlasesAndRaisesThePickedGroupByDepth()
        {
            // Puzzle 6 is the big picture, which gets a second atlas, 6_1, instead of a single
            // buffer.
            Play(6);
            Assert.False(Board.usingSingleBuffer);
            Assert.True(File.Exists(Path.Combine(DataDir, "files", "savedPuzzles", "Unfinished", "6_1")));
            Piece piece = Pieces[3, 3];
            View touch = Find<GameTouchView>();
            string[] at = At(piece.xPos, piece.yPos).Split(' ');
            float x = float.Parse(at[0], CultureInfo.InvariantCulture), y = float.Parse(at[1], CultureInfo.InvariantCulture);
            // Sent straight to the touch view instead of as a drag command, so the state between
            // Down and Up can be checked: the picked group is raised to zOrder 1 while it is held.
            DeviceHost.Run(() => touch.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, new[] { x }, new[] { y })));
            Assert.Equal(1, piece.sprite.zOrder);
            // Released 50 pixels away, so this is a move and not a tap, and the group drops back
            // to zOrder 0.
            DeviceHost.Run(() => touch.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, new[] { x + 50 }, new[] { y })));
            Assert.Equal(0, piece.sprite.zOrder);
        }

        [Fact]
        public void ToolbarHomeRestartAndSoundButtons()
        {
            Play(1);
            // Button 0 asks whether to quit; No keeps the game running.
            Do("tap InGameMenuButton 0", "tap No");
            Assert.Null(Find<MessageDialog>());
            Assert.True(Board.isReady);

            // A piece is moved first so that the restart has something to undo; afterwards every
            // piece is alone again.
            Place(Pieces[0, 0], 0, 0);
            Do("tap InGameMenuButton 1", "tap Yes");
            WaitFor(() => Board.isReady);
            Assert.Equal(0f, Progress);
            Assert.Equal(12, Pieces.Cast<Piece>().Select(p => p.group).Distinct().Count());

            // Button 2 turns the music off: exactly one line is printed, and the prefs store 0.
            Assert.Contains("music stopped at", Output("tap InGameMenuButton 2").Single());
            Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
            Do("tap InGameMenuButton 3");
            Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
            // With sound off through button 3, a drag prints no line at all.
            Assert.Empty(Output("drag " + At(Pieces[1, 1].xPos, Pieces[1, 1].yPos) + " " + At(-3, -3)));
        }

        [Fact]
        public void TheChosenBoardBackgroundIsKeptForTheNextPuzzle()
        {
            Play(1);
            Do("tap InGameMenuButton 4");
            WaitFor(() => Find<ButtonSelectionView>() != null && Find<ButtonSelectionView>().ChildCount == 3);
            // Three background choices are offered; ImageButton 2, the third, is stored as 2.
            Do("tap ImageButton 2");
            Assert.Null(Find<ButtonSelectionView>());
            Assert.Equal(2, PlayerPrefs.GetInt("background", 0));
            Assert.Equal(2, MultiBuffer.Instance.ChangedBackgroundBitmap);
            Assert.Contains("[inGameMenu_backgroundOff]", Screen());

            // Quits to the menu and opens another puzzle, item 4, which is puzzle 2, to check that
            // the choice is kept.
            Do("tap InGameMenuButton 0", "tap Yes", "tap MenuButtonView 2");
            WaitFor(() => Grid().ChildCount == 6);
            Do("item 4");
            WaitFor(() => Find<Android.Widget.Button>() != null);
            Do("tap Start");
            WaitFor(() => Board.isReady && PuzzleGLRenderer.Instance.texturesLoaded);
            Assert.Equal(2, PlayerPrefs.GetInt("background", 0));
        }

        [Fact]
        public void EdgesOnlyHidesExactlyTheInnerPiecesFromPicking()
        {
            Play(1);
            Spread();
            Do("tap InGameMenuButton 6");
            Assert.True(MultiBuffer.Instance.edgesOnly);
            // On this 4x3 puzzle only the two pieces off the border, (1, 1) and (2, 1), are
            // hidden.
            Assert.Equal(new[] { (1, 1), (2, 1) }, Pieces.Cast<Piece>().Where(p => !p.visible).Select(p => (p.x, p.y)).OrderBy(c => c));
            Piece inner = Pieces[1, 1];
            int x = inner.xPos;
            // A drag on a hidden piece must leave it where it is.
            Do("drag " + At(inner.xPos, inner.yPos) + " " + At(0, 0));
            Assert.Equal(x, inner.xPos);

            Do("tap InGameMenuButton 6");
            Assert.False(MultiBuffer.Instance.edgesOnly);
            // With edges-only off again, the same piece can be picked and moved.
            Place(inner, 0, 0);
            Assert.Equal(0, inner.xPos);
        }

        [Fact]
        public void PuzzleBackgroundAndPreviewButtons()
        {
            Play(1);
            Do("tap InGameMenuButton 5");
            Assert.True(MultiBuffer.Instance.PuzzleBackground);
            Do("tap InGameMenuButton 5");
            Assert.False(MultiBuffer.Instance.PuzzleBackground);

            Do("tap InGameMenuButton 7");
            // The picture is shown at 400x300 in an ImageView nested under PuzzlePreview.
            WaitForScreen(screen => screen.Contains("PuzzlePreview\n    ImageView [400x300]"));
            Do("tap PuzzlePreview");
            Assert.Null(Find<PuzzlePreview>());
            Assert.Contains("inGameMenu_previewOff", Screen());
        }
    }
}
