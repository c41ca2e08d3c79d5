/*
 * Groups catalog data into four dictionaries keyed by int: categories, piece counts, puzzles and
 * background strings. The parameterless constructor leaves every dictionary null, so each must be
 * set before any lookup.
 */
using System.Collections.Generic;

namespace JigsawPuzzlesPro
{
    public class JigsawDatabase
    {
        public Dictionary<int, Category> Categories { get; set; }
        public Dictionary<int, PieceCount> PieceCounts { get; set; }
        public Dictionary<int, Puzzle> Puzzles { get; set; }
        public Dictionary<int, string> Backgrounds { get; set; }

        public JigsawDatabase()
        { }

        /// <summary>
        /// The parameters come in a different order from the assignments, but each parameter goes
        /// to its matching property.
        /// </summary>
        public JigsawDatabase(Dictionary<int, Category> categories, Dictionary<int, PieceCount> pieceCounts, Dictionary<int, Puzzle> puzzles, Dictionary<int, string> backgrounds)
        {
            Backgrounds = backgrounds;
            Categories = categories;
            PieceCounts = pieceCounts;
            Puzzles = puzzles;
        }
    }
}
