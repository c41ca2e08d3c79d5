using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;

namespace JigsawPuzzlesPro
{
    /// <summary>
    /// The puzzle board: cuts the picture into atlases, builds pieces, sprites and groups, and
    /// plays them. Board coordinates are pixels with y down; the GL matrix shows board point p at
    /// p * puzzleScale + puzzleTranslate, and cell (c, r) spans c * pWidth to (c + 1) * pWidth
    /// by r * pHeight to (r + 1) * pHeight.
    /// </summary>
    public class PuzzleManager
    {
        private static PuzzleManager instance;

        public bool isReady;
        public float pWidth;
        public float pHeight;
        public int mainHeight;
        public float puzzleScale = 1;
        public float puzzleTranslateX;
        public float puzzleTranslateY;
        public bool usingSingleBuffer;

        const int MaxAtlasSize = 2048;
        const float MinScale = 0.5f;
        const float MaxScale = 4f;
        const int FadedAlpha = 170;
        const float BackgroundTile = 256f;

        private SavedPuzzle sp;
        private int mainWidth;
        private int imageWidth;
        private int imageHeight;
        private Piece[,] grid;
        /// <summary>
        /// Draw order, bottom first: by texture and sprite index, except that with a single
        /// buffer a picked group moves to the end, as texture 0's index list does.
        /// </summary>
        private List<Piece> pieces;
        private List<PieceGroup> groups;
        private bool completed;
        private Random rnd = new Random();

        private Piece picked;
        private bool isTap;
        private float downX, downY, lastX, lastY, pinchDistance;

        public static PuzzleManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PuzzleManager();
                }
                return instance;
            }
        }

        public PuzzleManager()
        {
            instance = this;
        }

        /// <summary>
        /// Runs on a worker thread. Waits for the renderer's limits, cuts the atlases the first
        /// time, scatters a new game, saves, builds the board and then shows it on the UI thread.
        /// </summary>
        public void LoadSavedPuzzle(SavedPuzzle savedPuzzle)
        {
            try
            {
                sp = savedPuzzle;
                while (!PuzzleGLRenderer.Instance.isReady)
                {
                    Thread.Sleep(20);
                }
                mainWidth = PuzzleGLSurfaceView.Instance.LayoutParameters.Width;
                mainHeight = PuzzleGLSurfaceView.Instance.LayoutParameters.Height;
                int adSize = MainActivity.Instance.screenHeight - mainHeight;

                BitmapFactory.Options bounds = new BitmapFactory.Options();
                bounds.InJustDecodeBounds = true;
                BitmapFactory.DecodeFile(sp.Url, bounds);
                imageWidth = bounds.OutWidth;
                imageHeight = bounds.OutHeight;

                // The puzzle area keeps the picture's aspect within two thirds of the view and
                // starts centred at scale 1.
                float fit = Math.Min(mainWidth * 2f / 3f / imageWidth, mainHeight * 2f / 3f / imageHeight);
                pWidth = imageWidth * fit / sp.Columns;
                pHeight = imageHeight * fit / sp.Rows;
                puzzleScale = 1;
                puzzleTranslateX = (mainWidth - imageWidth * fit) / 2;
                puzzleTranslateY = (mainHeight - imageHeight * fit) / 2;

                if (sp.puzzleData == null)
                {
                    MainActivity.Instance.RunOnUiThread(() => GameLoadingView.Instance.ShowMessage(MainActivity.Instance.Resources.GetText(Resource.String.msgCaching)));
                    CutPieces(Math.Min(PuzzleGLRenderer.Instance.maxTextureSize, MaxAtlasSize), PuzzleGLRenderer.Instance.maxTextureCount - 2);
                }
                if (sp.gameData == null)
                {
                    Scatter();
                }
                SavePuzzle().Wait();
                BuildBoard();
                completed = IsComplete();

                MainActivity.Instance.RunOnUiThread(() =>
                {
                    MainActivity.RemoveFromMainView(GameLoadingView.Instance);
                    MainActivity.AddToMainView(new InGameMenu(MainActivity.Instance, adSize));
                    MainActivity.AddToMainView(new GameTouchView(MainActivity.Instance, adSize));
                    // The GL view leaves an ad strip exactly when ads apply to this puzzle.
                    if (adSize > 0)
                    {
                        AdManager.Instance.LoadBanner();
                    }
                    isReady = true;
                    UpdateProgress();
                    PuzzleGLSurfaceView.Instance.RequestRender();
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("Error at PMLoadSavedPuzzle");
                Reporter.LogError(e);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// The largest scale, in 10% steps, at which every piece's 2w x 2h cell fits in at most
        /// maxAtlases square atlases of the given side. A smaller scale never needs more atlases,
        /// so on load the saved atlas count as the limit gives back the scale used for cutting.
        /// </summary>
        private static float AtlasScale(float cellWidth, float cellHeight, int side, int count, int maxAtlases, out int perRow, out int perAtlas)
        {
            float scale = 1;
            while (true)
            {
                perRow = (int)(side / Math.Ceiling(2 * cellWidth * scale));
                perAtlas = perRow * (int)(side / Math.Ceiling(2 * cellHeight * scale));
                if (perAtlas > 0 && (count + perAtlas - 1) / perAtlas <= maxAtlases)
                {
                    return scale;
                }
                scale *= 0.9f;
            }
        }

        /// <summary>
        /// Draws each piece, clipped by its path, from the picture at its own resolution into a
        /// slot of the atlases, saves them and fills puzzleData.
        /// </summary>
        private void CutPieces(int side, int maxAtlases)
        {
            int columns = sp.Columns;
            int count = columns * sp.Rows;
            float cellWidth = (float)imageWidth / columns;
            float cellHeight = (float)imageHeight / sp.Rows;
            float scale = AtlasScale(cellWidth, cellHeight, side, count, maxAtlases, out int perRow, out int perAtlas);
            int slotWidth = (int)Math.Ceiling(2 * cellWidth * scale);
            int slotHeight = (int)Math.Ceiling(2 * cellHeight * scale);

            Path[,] paths = PuzzleCreator.Instance.CreatePieces(imageWidth, imageHeight, columns, sp.Rows);
            int[,] textureId = new int[columns, sp.Rows];
            int[,] textureX = new int[columns, sp.Rows];
            int[,] textureY = new int[columns, sp.Rows];
            List<string> atlasPaths = new List<string>();
            Paint paint = new Paint(PaintFlags.AntiAlias | PaintFlags.FilterBitmap);

            using (Bitmap image = BitmapFactory.DecodeFile(sp.Url))
            {
                for (int first = 0; first < count; first += perAtlas)
                {
                    using (Bitmap atlas = Bitmap.CreateBitmap(side, side, Bitmap.Config.Argb8888))
                    {
                        using (Canvas canvas = new Canvas(atlas))
                        {
                            for (int i = first; i < Math.Min(first + perAtlas, count); i++)
                            {
                                int c = i % columns;
                                int r = i / columns;
                                textureId[c, r] = atlasPaths.Count;
                                textureX[c, r] = (i - first) % perRow * slotWidth;
                                textureY[c, r] = (i - first) / perRow * slotHeight;

                                // The cell's top-left corner, less half a cell, lands on the slot's corner.
                                canvas.Save();
                                canvas.Translate(textureX[c, r], textureY[c, r]);
                                canvas.Scale(scale, scale);
                                canvas.Translate((0.5f - c) * cellWidth, (0.5f - r) * cellHeight);
                                canvas.ClipPath(paths[c, r]);
                                canvas.DrawBitmap(image, 0, 0, paint);
                                canvas.Restore();
                            }
                        }
                        SaveLoadManager.Instance.SaveAtlas(atlas, sp.PuzzleId, atlasPaths.Count).Wait();
                        atlasPaths.Add(SaveLoadManager.Instance.GetAtlasPath(sp.PuzzleId, atlasPaths.Count));
                        atlas.Recycle();
                    }
                }
                image.Recycle();
            }
            sp.puzzleData = new PuzzleData(textureId, textureX, textureY, atlasPaths, side);
        }

        /// <summary>
        /// Puts every piece, as its own group with a random rotation, in a random distinct cell
        /// lying wholly in the view at scale 1. The view is half as large again as the puzzle
        /// area, so there are enough cells.
        /// </summary>
        private void Scatter()
        {
            int c0 = (int)Math.Ceiling(-puzzleTranslateX / pWidth);
            int r0 = (int)Math.Ceiling(-puzzleTranslateY / pHeight);
            int visibleColumns = (int)((mainWidth - puzzleTranslateX) / pWidth) - c0;
            int[] cells = new int[visibleColumns * ((int)((mainHeight - puzzleTranslateY) / pHeight) - r0)];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = i;
            }

            GameData game = new GameData(new int[sp.Columns, sp.Rows], new int[sp.Columns, sp.Rows], new int[sp.Columns, sp.Rows], new int[sp.Columns, sp.Rows]);
            for (int i = 0; i < sp.Columns * sp.Rows; i++)
            {
                int j = rnd.Next(i, cells.Length);
                int cell = cells[j];
                cells[j] = cells[i];
                int c = i % sp.Columns;
                int r = i / sp.Columns;
                game.PieceXPos[c, r] = c0 + cell % visibleColumns;
                game.PieceYPos[c, r] = r0 + cell / visibleColumns;
                game.PieceGroup[c, r] = i;
                game.PieceRotation[c, r] = rnd.Next(4);
            }
            sp.gameData = game;
        }

        /// <summary>
        /// MultiBuffer, one sprite and piece per cell of the picture, the groups, and the two
        /// background quads: the puzzle area, and a board-wide one with repeating UVs.
        /// </summary>
        private void BuildBoard()
        {
            PuzzleData data = sp.puzzleData;
            GameData game = sp.gameData;
            int textureCount = data.TextureAtlasPaths.Count;
            usingSingleBuffer = textureCount == 1;
            float cellWidth = (float)imageWidth / sp.Columns;
            float cellHeight = (float)imageHeight / sp.Rows;
            float scale = AtlasScale(cellWidth, cellHeight, data.TextureSize, sp.Columns * sp.Rows, textureCount, out _, out _);
            float uvWidth = 2 * cellWidth * scale / data.TextureSize;
            float uvHeight = 2 * cellHeight * scale / data.TextureSize;

            int[] spriteCounts = new int[textureCount];
            foreach (int id in data.TextureId)
            {
                spriteCounts[id]++;
            }
            new MultiBuffer();
            MultiBuffer.Instance.Init(spriteCounts);

            int[] nextSprite = new int[textureCount];
            grid = new Piece[sp.Columns, sp.Rows];
            pieces = new List<Piece>();
            Dictionary<int, PieceGroup> groupById = new Dictionary<int, PieceGroup>();
            for (int r = 0; r < sp.Rows; r++)
            {
                for (int c = 0; c < sp.Columns; c++)
                {
                    int t = data.TextureId[c, r];
                    float u = (float)data.TextureX[c, r] / data.TextureSize;
                    float v = (float)data.TextureY[c, r] / data.TextureSize;
                    float[] uv = new float[] { u, v, u, v + uvHeight, u + uvWidth, v + uvHeight, u + uvWidth, v };
                    Sprite sprite = new Sprite(t, uv, (game.PieceXPos[c, r] - 0.5f) * pWidth, (game.PieceYPos[c, r] - 0.5f) * pHeight, game.PieceRotation[c, r], 2 * pWidth, 2 * pHeight, nextSprite[t]++);
                    Piece piece = new Piece(c, r, sprite, game.PieceGroup[c, r], game.PieceXPos[c, r], game.PieceYPos[c, r], game.PieceRotation[c, r]);
                    piece.isEdge = c == 0 || r == 0 || c == sp.Columns - 1 || r == sp.Rows - 1;
                    if (!groupById.ContainsKey(game.PieceGroup[c, r]))
                    {
                        groupById[game.PieceGroup[c, r]] = new PieceGroup(game.PieceGroup[c, r]);
                    }
                    groupById[game.PieceGroup[c, r]].AddPiece(piece);
                    grid[c, r] = piece;
                    pieces.Add(piece);
                }
            }
            groups = new List<PieceGroup>(groupById.Values);

            MultiBuffer.Instance.LoadPuzzleBackgroundBuffers(new float[] { 0, 0, 0, 1, 1, 1, 1, 0 }, Quad(0, 0, pWidth * sp.Columns, pHeight * sp.Rows));
            float tilesX = 21 * mainWidth / BackgroundTile;
            float tilesY = 21 * mainHeight / BackgroundTile;
            MultiBuffer.Instance.LoadBoardBackgroundBuffers(new float[] { 0, 0, 0, tilesY, tilesX, tilesY, tilesX, 0 }, Quad(-10 * mainWidth, -10 * mainHeight, 21 * mainWidth, 21 * mainHeight));
            MultiBuffer.Instance.BoardBackground = true;
        }

        /// <summary>
        /// Corners in the order Sprite uses: top-left, bottom-left, bottom-right, top-right, with
        /// y flipped against mainHeight.
        /// </summary>
        private float[] Quad(float x, float y, float width, float height)
        {
            return new float[] { x, mainHeight - y, 0, x, mainHeight - y - height, 0, x + width, mainHeight - y - height, 0, x + width, mainHeight - y, 0 };
        }

        /// <summary>
        /// Runs on the GL thread when the renderer has no textures: the atlases, the faded
        /// picture at unit textureCount and the chosen board background at textureCount + 1.
        /// </summary>
        public void LoadTextures()
        {
            try
            {
                int textureCount = sp.puzzleData.TextureAtlasPaths.Count;
                PuzzleGLRenderer.Instance.CreateTextures(textureCount + 2);
                for (int i = 0; i < textureCount; i++)
                {
                    PuzzleGLRenderer.Instance.LoadTexture(i, sp.puzzleData.TextureAtlasPaths[i], true, false);
                }

                int inSampleSize = 1;
                while (Math.Max(imageWidth, imageHeight) / inSampleSize > Math.Min(PuzzleGLRenderer.Instance.maxTextureSize, MaxAtlasSize))
                {
                    inSampleSize *= 2;
                }
                PuzzleGLRenderer.Instance.LoadTexture(textureCount, sp.Url, true, false, inSampleSize, FadedAlpha);

                // A background that failed to download this run falls back to the default.
                int background = PlayerPrefs.GetInt("background", 0);
                PuzzleGLRenderer.Instance.LoadBackground(textureCount + 1, PuzzleDatabase.Instance.Backgrounds.ContainsKey(background) ? background : 0, true, true);
            }
            catch (Exception e)
            {
                Reporter.LogAction("Error at PMLoadTextures");
                Reporter.LogError(e);
            }
        }

        /// <summary>
        /// One finger on a visible piece drags its group, a tap rotates it; one finger elsewhere
        /// pans; two fingers zoom about their centre.
        /// </summary>
        public void HandleTouch(MotionEvent e)
        {
            try
            {
                float x = e.GetX();
                float y = e.GetY();
                switch (e.ActionMasked)
                {
                    case MotionEventActions.Down:
                        downX = lastX = x;
                        downY = lastY = y;
                        isTap = true;
                        picked = PieceAt((x - puzzleTranslateX) / puzzleScale, (y - puzzleTranslateY) / puzzleScale);
                        if (picked != null)
                        {
                            AudioManager.Instance.PlayAudio("pick");
                            Raise(picked.group);
                        }
                        break;
                    case MotionEventActions.PointerDown:
                        Drop(false);
                        isTap = false;
                        lastX = (x + e.GetX(1)) / 2;
                        lastY = (y + e.GetY(1)) / 2;
                        pinchDistance = Distance(e);
                        break;
                    case MotionEventActions.Move:
                        if (e.PointerCount > 1)
                        {
                            // The board point under the previous centre moves under the new one.
                            float centreX = (x + e.GetX(1)) / 2;
                            float centreY = (y + e.GetY(1)) / 2;
                            float distance = Distance(e);
                            float scale = Math.Clamp(puzzleScale * distance / Math.Max(pinchDistance, 1), MinScale, MaxScale);
                            puzzleTranslateX = centreX - (lastX - puzzleTranslateX) * scale / puzzleScale;
                            puzzleTranslateY = centreY - (lastY - puzzleTranslateY) * scale / puzzleScale;
                            puzzleScale = scale;
                            pinchDistance = distance;
                            lastX = centreX;
                            lastY = centreY;
                            PuzzleGLRenderer.Instance.isMatrixChanged = true;
                            break;
                        }
                        if (Math.Abs(x - downX) > MainActivity.Instance.xdpi * 0.05f || Math.Abs(y - downY) > MainActivity.Instance.xdpi * 0.05f)
                        {
                            isTap = false;
                        }
                        if (picked != null)
                        {
                            picked.group.MoveBy((x - lastX) / puzzleScale, (y - lastY) / puzzleScale);
                        }
                        else
                        {
                            puzzleTranslateX += x - lastX;
                            puzzleTranslateY += y - lastY;
                            PuzzleGLRenderer.Instance.isMatrixChanged = true;
                        }
                        lastX = x;
                        lastY = y;
                        break;
                    case MotionEventActions.PointerUp:
                        // The finger left on the board goes on panning from where it is.
                        int remaining = e.ActionIndex == 0 ? 1 : 0;
                        lastX = e.GetX(remaining);
                        lastY = e.GetY(remaining);
                        break;
                    case MotionEventActions.Up:
                        Drop(isTap);
                        break;
                    case MotionEventActions.Cancel:
                        Drop(false);
                        break;
                }
                PuzzleGLSurfaceView.Instance.RequestRender();
            }
            catch (Exception ex)
            {
                Reporter.LogAction("Error at PMHandleTouch");
                Reporter.LogError(ex);
            }
        }

        private static float Distance(MotionEvent e)
        {
            return (float)Math.Sqrt(Math.Pow(e.GetX(0) - e.GetX(1), 2) + Math.Pow(e.GetY(0) - e.GetY(1), 2));
        }

        /// <summary>
        /// The topmost visible piece whose own cell, the middle of its sprite, holds the board
        /// point.
        /// </summary>
        private Piece PieceAt(float x, float y)
        {
            for (int i = pieces.Count - 1; i >= 0; i--)
            {
                Piece p = pieces[i];
                float left = p.sprite.x + pWidth / 2;
                float top = p.sprite.y + pHeight / 2;
                if (p.visible && x >= left && x < left + pWidth && y >= top && y < top + pHeight)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Several buffers: zOrder 1 puts the group in the shader's second depth pass. One buffer:
        /// the group goes last in texture 0's index list.
        /// </summary>
        private void Raise(PieceGroup group)
        {
            if (usingSingleBuffer)
            {
                pieces.RemoveAll(p => p.group == group);
                pieces.AddRange(group.list);
                UpdateDrawOrder();
                return;
            }
            foreach (Piece p in group.list)
            {
                p.sprite.zOrder = 1;
                p.sprite.UpdateVertices();
            }
        }

        private void UpdateDrawOrder()
        {
            List<short> indices = new List<short>();
            foreach (Piece p in pieces)
            {
                if (p.visible || !MultiBuffer.Instance.edgesOnly)
                {
                    short s = (short)(p.sprite.pieceId * 4);
                    indices.AddRange(new short[] { s, (short)(s + 1), (short)(s + 2), s, (short)(s + 2), (short)(s + 3) });
                }
            }
            MultiBuffer.Instance.UpdateIndexBuffer(indices.ToArray());
        }

        /// <summary>
        /// Rotates the picked group about the touched piece on a tap, snaps it to the grid (which
        /// also lowers it to zOrder 0), joins neighbours and saves.
        /// </summary>
        private void Drop(bool rotate)
        {
            if (picked == null)
            {
                return;
            }
            PieceGroup group = picked.group;
            if (rotate)
            {
                group.Rotate(picked);
            }
            group.Snap(pWidth, pHeight);
            picked = null;

            JoinNeighbours();
            UpdateProgress();
            if (!completed && IsComplete())
            {
                completed = true;
                AudioManager.Instance.PlayAudio("gamecompleted");
                PuzzleDatabase.Instance.FinishedPuzzles[sp.CategoryId]++;
                PuzzleDatabase.Instance.SaveFinishedPuzzles();
                PlayerPrefs.SetInt("playcount", PlayerPrefs.GetInt("playcount", 0) + 1);
            }
            SaveGame();
        }

        /// <summary>
        /// Checks each piece's right and bottom picture neighbours, so every pair is seen once.
        /// </summary>
        private void JoinNeighbours()
        {
            bool joined = false;
            foreach (Piece p in pieces)
            {
                if (p.rightCheck && p.x + 1 < sp.Columns && Fits(p, grid[p.x + 1, p.y], 1, 0))
                {
                    p.rightCheck = grid[p.x + 1, p.y].leftCheck = false;
                    joined |= Merge(p.group, grid[p.x + 1, p.y].group);
                }
                if (p.downCheck && p.y + 1 < sp.Rows && Fits(p, grid[p.x, p.y + 1], 0, 1))
                {
                    p.downCheck = grid[p.x, p.y + 1].upCheck = false;
                    joined |= Merge(p.group, grid[p.x, p.y + 1].group);
                }
            }
            if (joined)
            {
                AudioManager.Instance.PlayAudio("success");
            }
        }

        /// <summary>
        /// True when n has p's rotation and sits where the picture offset (dx, dy) puts it after
        /// that many quarter turns, each turning (dx, dy) into (dy, -dx) as
        /// Sprite.RotateAroundPoint turns cells.
        /// </summary>
        private static bool Fits(Piece p, Piece n, int dx, int dy)
        {
            for (int i = 0; i < p.rotation; i++)
            {
                int t = dx;
                dx = dy;
                dy = -t;
            }
            return n.rotation == p.rotation && n.xPos == p.xPos + dx && n.yPos == p.yPos + dy;
        }

        private bool Merge(PieceGroup group, PieceGroup other)
        {
            if (group == other)
            {
                return false;
            }
            foreach (Piece p in other.list)
            {
                group.AddPiece(p);
            }
            groups.Remove(other);
            return true;
        }

        private bool IsComplete()
        {
            return groups.Count == 1 && pieces.TrueForAll(p => p.rotation == 0);
        }

        private void UpdateProgress()
        {
            GameProgressBar.Instance.UpdateProgress(pieces.Count > 1 ? (float)(pieces.Count - groups.Count) / (pieces.Count - 1) : 1);
        }

        /// <summary>
        /// Fresh grids each time, so a save still being written keeps a whole snapshot.
        /// </summary>
        private Task SaveGame()
        {
            GameData game = new GameData(new int[sp.Columns, sp.Rows], new int[sp.Columns, sp.Rows], new int[sp.Columns, sp.Rows], new int[sp.Columns, sp.Rows]);
            foreach (Piece p in pieces)
            {
                game.PieceXPos[p.x, p.y] = p.xPos;
                game.PieceYPos[p.x, p.y] = p.yPos;
                game.PieceGroup[p.x, p.y] = p.group.id;
                game.PieceRotation[p.x, p.y] = p.rotation;
            }
            sp.gameData = game;
            return SavePuzzle();
        }

        /// <summary>
        /// Started off the UI thread's synchronization context, so the UI thread may Wait for it
        /// without the save's continuation waiting for the UI thread.
        /// </summary>
        private Task SavePuzzle()
        {
            SavedPuzzle puzzle = sp;
            return Task.Run(() => SaveLoadManager.Instance.UpdateSavedPuzzle(puzzle));
        }

        public void OnPause()
        {
            try
            {
                SaveGame().Wait();
                PuzzleGLSurfaceView.Instance.OnPause();
            }
            catch (Exception e)
            {
                Reporter.LogAction("Error at PMOnPause");
                Reporter.LogError(e);
            }
        }

        /// <summary>
        /// The GL context is new after a pause, so the next frame reloads textures and buffers.
        /// </summary>
        public void OnResume()
        {
            PuzzleGLRenderer.Instance.texturesLoaded = false;
            PuzzleGLRenderer.Instance.buffersCreated = false;
            PuzzleGLRenderer.Instance.isMatrixChanged = true;
            PuzzleGLSurfaceView.Instance.OnResume();
            PuzzleGLSurfaceView.Instance.RequestRender();
        }

        public void Reset()
        {
            isReady = false;
            sp = null;
            grid = null;
            pieces = null;
            groups = null;
            picked = null;
        }

        public void ReturnToMenu()
        {
            try
            {
                SaveGame().Wait();
            }
            catch (Exception e)
            {
                Reporter.LogAction("Error at PMReturnToMenu");
                Reporter.LogError(e);
            }
            GameManager.Instance.QuitToMenu();
        }

        public void RestartPuzzle()
        {
            try
            {
                sp.gameData = null;
                SavePuzzle().Wait();
            }
            catch (Exception e)
            {
                Reporter.LogAction("Error at PMRestartPuzzle");
                Reporter.LogError(e);
            }
            GameManager.Instance.RestartPuzzle(sp.PuzzleId);
        }

        /// <summary>
        /// A second press closes the view; either way of closing calls done.
        /// </summary>
        public void ShowBackgroundSelectView(Action done)
        {
            ButtonSelectionView view = ButtonSelectionView.Instance;
            if (view.Parent != null)
            {
                MainActivity.RemoveFromMainView(view);
                done();
                return;
            }
            view.SetButtons(id =>
            {
                PlayerPrefs.SetInt("background", id);
                MultiBuffer.Instance.ChangeBackground(MultiBuffer.Instance.textureCount + 1, id);
                PuzzleGLSurfaceView.Instance.RequestRender();
                MainActivity.RemoveFromMainView(view);
                done();
            });
            MainActivity.AddToMainView(view);
        }

        public void TogglePuzzleBackground(bool on)
        {
            MultiBuffer.Instance.PuzzleBackground = on;
            PuzzleGLSurfaceView.Instance.RequestRender();
        }

        /// <summary>
        /// Hidden pieces cannot be picked. ShowEdgePieces does not set edgesOnly itself.
        /// </summary>
        public void ToggleShowEdges(bool on)
        {
            HashSet<int>[] shown = new HashSet<int>[MultiBuffer.Instance.textureCount];
            for (int i = 0; i < shown.Length; i++)
            {
                shown[i] = new HashSet<int>();
            }
            foreach (Piece p in pieces)
            {
                p.visible = !on || p.isEdge;
                if (p.visible)
                {
                    shown[p.sprite.textureId].Add(p.sprite.pieceId);
                }
            }
            if (on)
            {
                MultiBuffer.Instance.ShowEdgePieces(shown);
                MultiBuffer.Instance.edgesOnly = true;
            }
            else
            {
                MultiBuffer.Instance.ShowAllPieces();
            }
            // Keeps the draw order that picking follows.
            if (usingSingleBuffer)
            {
                UpdateDrawOrder();
            }
            PuzzleGLSurfaceView.Instance.RequestRender();
        }

        public void ShowPreview(Action done)
        {
            MainActivity.AddToMainView(new PuzzlePreview(MainActivity.Instance, sp.Url, done));
        }
    }
}
