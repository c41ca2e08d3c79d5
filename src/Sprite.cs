/*
 * Keeps a quad's position, size, quarter-turn rotation and depth, and after each change rewrites
 * its twelve vertex floats and loads them into MultiBuffer under pieceId and textureId. The
 * sprite's y grows downward with height and is flipped for vertices by subtracting it from
 * PuzzleManager.Instance.mainHeight. Grid snapping maps a position to a cell with round(x / pWidth
 * + 0.5) and maps a cell back to a position with (cell - 0.5) * pWidth, so the two agree for
 * snapped sprites. Texture coordinates are uploaded once at construction, and rotation is shown
 * only by reordering which corner each vertex slot holds.
 */
using System;

namespace JigsawPuzzlesPro
{
    public class Sprite   //Clasa ce controleaza spriteurile obiecte
    {
        public float x;
        public int textureId;  //Id-ul textureiFBO-ului
        public float y;
        private int rotation;
        private float width;
        private float height;
        public int pieceId;
        public float zOrder;
        private float[] vertices;
        /// <summary>
        /// GetVertices must run before RegisterBuffers, since RegisterVertexBuffer uploads the
        /// vertices array it builds; UpdateVertices later only overwrites entries of that array.
        /// </summary>
        public Sprite(int textureId, float[] textureUV, float x, float y, int rotation, float width, float height, int pieceId)
        {
            this.textureId = textureId;
            this.x = x;       //Pozitia in spatiul open GL de unde incepe piesa
            this.y = y;
            this.rotation = rotation;
            this.width = width;
            this.height = height;
            this.zOrder = 0;
            this.pieceId = pieceId;
            GetVertices();
            RegisterBuffers(textureUV, textureId);  //Inregistreaza buffer in spatial OpenGL
        }

        public void MoveTo(float x, float y)    //Misca spriteul spre pozitia data ca parametru
        {
            this.x = x;
            this.y = y;
            UpdateVertices();
        }

        public void MoveBy(float x, float y)    //Misca spriteul un anumit offset de la pozitia actuala
        {
            this.x += x;
            this.y += y;

            UpdateVertices();
        }

        public void Rotate(int rotation)  //Roteste piesa
        {
            this.rotation = rotation;
            UpdateVertices();
        }
        /// <summary>
        /// Rotates cell (oldXPos, oldYPos) a quarter turn around pivot (pXPos, pYPos) and places
        /// the sprite at the new cell. For example, pivot (2, 2) and old cell (3, 2) give xPos = 2
        /// - 2 + 2 = 2 and yPos = 2 + 2 - 3 = 1, so offset (1, 0) becomes (0, -1).
        /// </summary>
        public void RotateAroundPoint(int rotation, int pXPos, int pYPos, out int xPos, out int yPos, int oldXPos, int oldYPos, float pWidth, float pHeight)
        {
            this.rotation = rotation;
            xPos = pXPos - pYPos + oldYPos;
            yPos = pYPos + pXPos - oldXPos;
            this.x = (xPos - 0.5f) * pWidth;
            this.y = (yPos - 0.5f) * pHeight;
            UpdateVertices();
        }

        /// <summary>
        /// Rounds the position to the nearest cell and moves there: with pWidth 100, x = 140 gives
        /// round(1.9) = 2, and x becomes 150. Math.Round sends midpoints to the even value, so x =
        /// 200 gives round(2.5) = 2.
        /// </summary>
        public void Snap(out int xPos, out int yPos, float pWidth, float pHeight)
        {
            xPos = (int)Math.Round((x / pWidth + 0.5f));
            yPos = (int)Math.Round((y / pHeight + 0.5f));

            this.x = (xPos - 0.5f) * pWidth;
            this.y = (yPos - 0.5f) * pHeight;
            this.zOrder = 0;
            UpdateVertices();
        }

        /// <summary>
        /// Shifts by an offset computed elsewhere (see GetSnapDistance) instead of rounding its own
        /// position, so every sprite in a group moves by the same amount.
        /// </summary>
        public void Snap(float deltaX, float deltaY, int xPos, int yPos)
        {
            this.x = x + deltaX;
            this.y = y + deltaY;

            this.zOrder = 0;
            UpdateVertices();
        }

        /// <summary>
        /// Finds how far this sprite is from its nearest cell, both in cells relative to the stored
        /// xPos and in pixels. For example, pWidth 100, xPos 2 and x = 140 give round(1.9) - 2 = 0
        /// cells and deltaX = (0 + 2 - 0.5) * 100 - 140 = 10.
        /// </summary>
        public void GetSnapDistance(int xPos, int yPos, out int deltaXPos, out int deltaYPos, out float deltaX, out float deltaY, float pWidth, float pHeight)
        {
            deltaXPos = (int)Math.Round((x / pWidth + 0.5f)) - xPos;
            deltaYPos = (int)Math.Round((y / pHeight + 0.5f)) - yPos;
            deltaX = ((deltaXPos + xPos - 0.5f) * pWidth) - this.x;
            deltaY = ((deltaYPos + yPos - 0.5f) * pHeight - this.y);
        }

        /// <summary>
        /// Writes four corners into slots 0 to 3, three floats each, with z taken from zOrder. For
        /// rotation 0 the slots hold top-left, bottom-left, bottom-right and top-right, and each
        /// higher rotation moves every corner one slot earlier, so slot 0 becomes bottom-left for
        /// 1, bottom-right for 2 and top-right for 3. Because texture coordinates stay paired with
        /// slots, each step turns the image a quarter turn without changing the quad's rectangle. A
        /// value outside 0 to 3 leaves the array as it was before the upload.
        /// </summary>
        public void UpdateVertices()
        {
            if (rotation == 0)
            {
                vertices[0] = x;
                // With mainHeight 1000, y 100 and height 50, the top edge lands at 900 and the
                // bottom edge at 850.
                vertices[1] = PuzzleManager.Instance.mainHeight - y;
                vertices[2] = zOrder;

                vertices[3] = x;
                vertices[4] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[5] = zOrder;

                vertices[6] = x + width;
                vertices[7] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[8] = zOrder;

                vertices[9] = x + width;
                vertices[10] = PuzzleManager.Instance.mainHeight - y;
                vertices[11] = zOrder;

            }
            else if (rotation == 1)
            {
                vertices[9] = x;
                vertices[10] = PuzzleManager.Instance.mainHeight - y;
                vertices[11] = zOrder;

                vertices[0] = x;
                vertices[1] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[2] = zOrder;

                vertices[3] = x + width;
                vertices[4] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[5] = zOrder;

                vertices[6] = x + width;
                vertices[7] = PuzzleManager.Instance.mainHeight - y;
                vertices[8] = zOrder;
            }
            else if (rotation == 2)
            {
                vertices[6] = x;
                vertices[7] = PuzzleManager.Instance.mainHeight - y;
                vertices[8] = zOrder;

                vertices[9] = x;
                vertices[10] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[11] = zOrder;

                vertices[0] = x + width;
                vertices[1] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[2] = zOrder;

                vertices[3] = x + width;
                vertices[4] = PuzzleManager.Instance.mainHeight - y;
                vertices[5] = zOrder;
            }
            else if (rotation == 3)
            {
                vertices[3] = x;
                vertices[4] = PuzzleManager.Instance.mainHeight - y;
                vertices[5] = zOrder;

                vertices[6] = x;
                vertices[7] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[8] = zOrder;

                vertices[9] = x + width;
                vertices[10] = PuzzleManager.Instance.mainHeight - y - height;
                vertices[11] = zOrder;

                vertices[0] = x + width;
                vertices[1] = PuzzleManager.Instance.mainHeight - y;
                vertices[2] = zOrder;
            }
            // Uploads after every change, so the buffer entry keyed by pieceId and textureId
            // matches the sprite.
            MultiBuffer.Instance.LoadToVertexBuffer(vertices, pieceId, textureId);
        }


        public void RegisterBuffers(float[] textureUV, int textureId) //Inregistreaza bufferul obiectului ce tine matricea de pozitii
        {
            RegisterVertexBuffer();
            MultiBuffer.Instance.LoadToTextureBuffer(textureUV, pieceId, textureId);
        }

        public void RegisterVertexBuffer()
        {
            MultiBuffer.Instance.LoadToVertexBuffer(vertices, pieceId, textureId);
        }

        /// <summary>
        /// Builds a new array with the same corner order per rotation as UpdateVertices; the
        /// constructor calls it before the first upload.
        /// </summary>
        public void GetVertices()
        {
            if (rotation == 0)
            {
                vertices = new float[] {    x,                                  PuzzleManager.Instance.mainHeight - y,                         zOrder,  //0
                                            x,                                  PuzzleManager.Instance.mainHeight - y - height,                zOrder,  //1
                                            x + width,                          PuzzleManager.Instance.mainHeight - y - height,                zOrder,  //2
                                            x + width,                          PuzzleManager.Instance.mainHeight - y ,                        zOrder}; //3
            }
            else if (rotation == 1)
            {
                vertices = new float[] {    x,                                  PuzzleManager.Instance.mainHeight - y - height,                zOrder,
                                            x + width,                          PuzzleManager.Instance.mainHeight - y - height,                zOrder,
                                            x + width,                          PuzzleManager.Instance.mainHeight - y,                         zOrder,
                                            x,                                  PuzzleManager.Instance.mainHeight - y,                         zOrder};
            }
            else if (rotation == 2)
            {
                vertices = new float[]{     x + width,                          PuzzleManager.Instance.mainHeight - y - height,                zOrder,
                                            x + width,                          PuzzleManager.Instance.mainHeight - y ,                        zOrder,
                                            x,                                  PuzzleManager.Instance.mainHeight - y ,                        zOrder,
                                            x,                                  PuzzleManager.Instance.mainHeight - y - height,                zOrder};
            }
            else if (rotation == 3)
            {
                vertices = new float[]{     x + width,                          PuzzleManager.Instance.mainHeight - y ,                        zOrder,
                                            x,                                  PuzzleManager.Instance.mainHeight - y,                         zOrder,
                                            x,                                  PuzzleManager.Instance.mainHeight - y - height,                zOrder,
                                            x + width,                          PuzzleManager.Instance.mainHeight - y - height,                zOrder };
            }
        }
    }
}
