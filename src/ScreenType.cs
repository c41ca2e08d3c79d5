/*
 * Enumerates screen kinds; the values take the default numbers 0 to 10 in the order declared.
 */
namespace JigsawPuzzlesPro
{
    public enum ScreenType
    {
        Categories,
        PieceCounts,
        Puzzles,
        MyPuzzles,
        Settings,
        CategoryPuzzles,
        PieceCountPuzzles,
        Product,
        MessageBox,
        Game,
        Other
    }
}
