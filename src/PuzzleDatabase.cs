/*
 * Holds the puzzle catalogue and player progress in memory behind a lazily created singleton. Init
 * has SaveLoadManager fetch the database, copies its categories, piece counts and puzzles, and
 * starts saving the backgrounds. It then loads the saved-puzzle list and the finished counts,
 * using empty defaults where either is null. The filter methods rebuild CurrentPuzzles, and the
 * save and delete methods hand persistence back to SaveLoadManager.
 */
using Android.Content;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JigsawPuzzlesPro
{
    public class PuzzleDatabase
    {
        private static PuzzleDatabase instance;
        public Dictionary<int, Category> Categories = new Dictionary<int, Category>();
        public Dictionary<int, PieceCount> PieceCounts = new Dictionary<int, PieceCount>();
        public Dictionary<int, Puzzle> Puzzles = new Dictionary<int, Puzzle>();
        public List<SavedPuzzle> SavedPuzzles = new List<SavedPuzzle>();
        public Dictionary<int, string> Backgrounds = new Dictionary<int, string>();
        public int DefaultBackground = Resource.Drawable.background;
        /// <summary>
        /// Sixteen counters, summed by GetTotalPuzzlesCompleted and replaced as a whole by Init.
        /// </summary>
        public int[] FinishedPuzzles = new int[16];
        public List<Puzzle> CurrentPuzzles = new List<Puzzle>();

        public static PuzzleDatabase Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PuzzleDatabase();
                }
                return instance;
            }
        }

        public async Task Init()
        {
            try
            {
                // This must finish before ProcessDB, which reads the database back through
                // GetDatabase.
                await SaveLoadManager.Instance.GetDatabaseFromUrl();

                await ProcessDB();
                SavedPuzzles = await SaveLoadManager.Instance.GetSavedPuzzleList();
                if (SavedPuzzles == null)
                {
                    SavedPuzzles = new List<SavedPuzzle>();
                }
                FinishedPuzzles = await SaveLoadManager.Instance.GetFinishedPuzzles();
                if (FinishedPuzzles == null)
                {
                    FinishedPuzzles = new int[16];
                }
            }
            catch (Exception e)
            {
                Reporter.LogAction("PuzzleDatabase Init Failed");
                Reporter.LogError(e);
                // After logging, the caller receives a new Exception that carries only the
                // original message.
                throw new Exception(e.Message);
            }
        }

        private async Task ProcessDB()
        {
            JigsawDatabase database = await SaveLoadManager.Instance.GetDatabase();

            // With a null database, the existing collections stay as they were.
            if (database != null)
            {
                Categories = database.Categories;
                PieceCounts = database.PieceCounts;
                Puzzles = database.Puzzles;
                // This call is not awaited, so Init carries on while backgrounds are still being
                // saved and Backgrounds may be incomplete.
                DownloadBackgrounds(database);
            }
        }

        private async Task DownloadBackgrounds(JigsawDatabase database)
        {
            try
            {
                // The dictionary is replaced before the loop, so after a failure it holds only the
                // entries saved so far.
                Backgrounds = new Dictionary<int, string>();
                foreach (var background in database.Backgrounds)
                {
                    Backgrounds.Add(background.Key, await SaveLoadManager.Instance.SaveBackground(background.Value, background.Key));
                }
            }
            catch (Exception e)
            {
                Reporter.LogAction("DownloadBackgrounds Failed: " + e.Message);
            }
        }

        public async Task DeleteSavedPuzzle(int position)
        {
            try
            {
                // Storage is deleted before the list changes. If that call fails or position is
                // out of range, the list is left untouched and the error is only logged.
                await SaveLoadManager.Instance.DeleteSavedPuzzle(SavedPuzzles[position]);
                SavedPuzzles.RemoveAt(position);
                await SaveLoadManager.Instance.SaveSavedPuzzleList(SavedPuzzles);
            }
            catch (Exception e)
            {
                Reporter.LogAction("DeleteSavedPuzzle Failed: " + e.Message);
            }
        }

        public void GetCategoryPuzzles(int categoryId)
        {
            // Rebuilt on every call, in dictionary order, and left empty when no puzzle matches.
            CurrentPuzzles = new List<Puzzle>();
            foreach (int id in Puzzles.Keys)
            {
                if (Puzzles[id].Category == categoryId)
                {
                    CurrentPuzzles.Add(Puzzles[id]);
                }
            }
        }

        public void GetPieceCountPuzzles(int pieceCountId)
        {
            CurrentPuzzles = new List<Puzzle>();
            foreach (int id in Puzzles.Keys)
            {
                if (Puzzles[id].PieceCount == pieceCountId)
                {
                    CurrentPuzzles.Add(Puzzles[id]);
                }
            }
        }

        public int GetTotalPuzzlesCompleted()
        {
            // For example, counts of 2, 0 and 3 with the rest zero give 5.
            int totalCompleted = 0;
            for (int i = 0; i < FinishedPuzzles.Length; i++)
            {
                totalCompleted += FinishedPuzzles[i];
            }
            return totalCompleted;
        }

        /// <summary>
        /// The method is async void, so callers cannot await it or catch its exceptions.
        /// </summary>
        public async void SaveFinishedPuzzles()
        {
            await SaveLoadManager.Instance.SaveFinishedPuzzles(FinishedPuzzles);
        }
    }
}
