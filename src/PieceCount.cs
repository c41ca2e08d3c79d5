/*
 * Pairs a piece-count option's int id with a thumbnail URL. The parameterless constructor leaves
 * both at their defaults.
 */
namespace JigsawPuzzlesPro
{
    public class PieceCount
    {
        public string ThumbnailUrl { get; set; }
        public int Id { get; set; }

        public PieceCount(string thumbnailUrl, int id)
        {
            ThumbnailUrl = thumbnailUrl;
            Id = id;
        }

        public PieceCount()
        { }
    }
}
