/*
 * Represents a puzzle stored on the device. CreateSavedPuzzle copies a Puzzle's fields and points
 * its image and thumbnail URLs at local names from SaveLoadManager. It then downloads both images
 * at the same time before it returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JigsawPuzzlesPro
{
    public class SavedPuzzle
    {
        public int PuzzleId { get; set; }
        public int CategoryId { get; set; }
        public int PieceCountId { get; set; }
        public int Columns { get; set; }
        public int Rows { get; set; }
        public string Url { get; set; }
        public string ThumbnailUrl { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public GameData gameData { get; set; }
        public PuzzleData puzzleData { get; set; }

        public static async Task<SavedPuzzle> CreateSavedPuzzle(Puzzle puzzle)
        {
            try
            {
                // The preview URL and product id are not carried over, and gameData and puzzleData
                // start as null.
                SavedPuzzle returnPuzzle = new SavedPuzzle(puzzle.PuzzleId, puzzle.Category, puzzle.PieceCount, puzzle.Columns, puzzle.Rows, puzzle.Url, puzzle.ThumbnailUrl, puzzle.Width, puzzle.Height, null, null);
                // The full image is keyed by the puzzle id as a string and the thumbnail by the
                // same id plus "t". For example, puzzle 42 uses keys "42" and "42t".
                returnPuzzle.Url = SaveLoadManager.Instance.GetImageUrl(puzzle.PuzzleId.ToString());
                returnPuzzle.ThumbnailUrl = SaveLoadManager.Instance.GetImageUrl(puzzle.PuzzleId.ToString() + "t");
                List<Task> saveTasks = new List<Task>();

                //save the full and thumbnail puzzle to file
                saveTasks.Add(SaveLoadManager.Instance.SaveUrlToFile(puzzle.Url, puzzle.PuzzleId.ToString()));
                saveTasks.Add(SaveLoadManager.Instance.SaveUrlToFile(puzzle.ThumbnailUrl, puzzle.PuzzleId.ToString() + "t"));

                // Both downloads run at the same time. The method returns only after both have
                // finished, and a failure in either one is rethrown here.
                await Task.WhenAll(saveTasks);
                return returnPuzzle;
            }
            catch(Exception e)
            {
                // Callers receive any failure as a plain Exception whose message is the prefix
                // followed by the original message.
                throw new Exception("Error saving puzzle: " + e.Message);
            }
        }

        public SavedPuzzle(int puzzleId, int categoryId, int pieceCountId, int columns, int rows, string url, string thumbnailUrl, int width, int height, GameData gameData, PuzzleData puzzleData)
        {
            PuzzleId = puzzleId;
            CategoryId = categoryId;
            PieceCountId = pieceCountId;
            Columns = columns;
            Rows = rows;
            Url = url;
            ThumbnailUrl = thumbnailUrl;
            Width = width;
            Height = height;
            this.gameData = gameData;
            this.puzzleData = puzzleData;
        }

        public SavedPuzzle()
        { }
    }
}
