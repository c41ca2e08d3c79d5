/*
 * Describes one catalog puzzle. It holds an id, a column and row grid, image, thumbnail and
 * preview URLs, width and height, a product id, and the int ids of its category and piece count.
 */
using System;

namespace JigsawPuzzlesPro
{
    public class Puzzle
    {
        public int PuzzleId { get; set; }
        public int Category { get; set; }
        public int PieceCount { get; set; }
        public int Columns { get; set; }
        public int Rows { get; set; }
        public string Url { get; set; }
        public string ThumbnailUrl { get; set; }
        public string PreviewUrl { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string ProductId { get; set; }

        /// <summary>
        /// categoryId and pieceCountId come after width and height in the argument list and are
        /// stored in Category and PieceCount, so callers must pass them in this order.
        /// </summary>
        public Puzzle(int puzzleId, int columns, int rows, string url, string thumbnailUrl, string previewUrl, int width, int height, int categoryId, int pieceCountId, String productId)
        {
            PuzzleId = puzzleId;
            Columns = columns;
            Rows = rows;
            Url = url;
            ThumbnailUrl = thumbnailUrl;
            PreviewUrl = previewUrl;
            Width = width;
            Height = height;
            Category = categoryId;
            PieceCount = pieceCountId;
            ProductId = productId;
        }

        public Puzzle()
        { }
    }
}
