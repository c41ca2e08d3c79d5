/*
 * Holds texture layout as three two-dimensional int arrays for texture id, x and y.
 * TextureAtlasPaths is a list of atlas paths and TextureSize holds one size value. The constructor
 * stores the given references without copying them.
 */
using System.Collections.Generic;

namespace JigsawPuzzlesPro
{
    public class PuzzleData
    {
        public int[,] TextureId { get; set; }
        public int[,] TextureX { get; set; }
        public int[,] TextureY { get; set; }
        public List<string> TextureAtlasPaths { get; set; }
        public int TextureSize { get; set; }

        public PuzzleData(int[,] textureId, int[,] textureX, int[,] textureY, List<string> textureAtlasPaths, int textureSize)
        {
            TextureId = textureId;
            TextureX = textureX;
            TextureY = textureY;
            TextureAtlasPaths = textureAtlasPaths;
            TextureSize = textureSize;
        }

        public PuzzleData() { }
    }
}
