/*
 * Holds one jigsaw piece: its identity (x, y), its current grid cell (xPos, yPos), its
 * quarter-turn rotation and its group. It forwards every move, rotation and snap to its Sprite and
 * copies back the grid cell the sprite computes. Equality and hashing use only x and y, so a piece
 * keeps its identity in a HashSet while it moves.
 */
namespace JigsawPuzzlesPro
{
    public class Piece
    {
        /// <summary>
        /// x and y identify the piece and drive Equals and GetHashCode, while xPos and yPos are the
        /// grid cell it sits in now, updated by snapping and rotation.
        /// </summary>
        public int x;
        public int y;
        public int xPos;
        public int yPos;
        public bool leftCheck;
        public bool rightCheck;
        public bool upCheck;
        public bool downCheck;
        public PieceGroup group;
        public Sprite sprite;
        public int rotation;
        public bool visible;
        public bool isEdge;

        public Piece(int x, int y, Sprite sprite, int group, int xPos, int yPos, int rotation)
        {
            this.x = x;
            this.y = y;
            this.xPos = xPos;
            this.yPos = yPos;
            this.sprite = sprite;
            this.rotation = rotation;
            this.leftCheck = true;
            this.rightCheck = true;
            this.upCheck = true;
            this.downCheck = true;
            this.visible = true;
        }

        public void MoveTo(float x, float y)
        {
            sprite.MoveTo(x, y);
        }

        public void MoveBy(float x, float y)
        {
            sprite.MoveBy(x, y);
        }

        /// <summary>
        /// Advances rotation one quarter turn, wrapping 3 to 0, and lets the sprite move this
        /// piece's grid cell around p's cell.
        /// </summary>
        public void RotateAroundPiece(Piece p, float pWidth, float pHeight)
        {
            this.rotation++;
            if (rotation > 3)
            {
                rotation = rotation - 4;
            }
            sprite.RotateAroundPoint(rotation, p.xPos, p.yPos, out xPos, out yPos, xPos, yPos, pWidth, pHeight);
        }

        public void Rotate()
        {
            this.rotation++;
            if (rotation > 3)
            {
                rotation = rotation - 4;
            }
            sprite.Rotate(this.rotation);
        }

        public void Snap(float pWidth, float pHeight)
        {
            sprite.Snap(out this.xPos, out this.yPos, pWidth, pHeight);
        }

        /// <summary>
        /// Applies a group-wide shift computed from another piece, so every member moves by the
        /// same cell count and pixel offset.
        /// </summary>
        public void GroupSnap(float deltaX, float deltaY, int deltaXPos, int deltaYPos)
        {
            this.xPos += deltaXPos;
            this.yPos += deltaYPos;
            sprite.Snap(deltaX, deltaY, this.xPos, this.yPos);
        }

        public void GetSnapDistance(out int deltaXPos, out int deltaYPos, out float deltaX, out float deltaY, float pWidth, float pHeight)
        {
            deltaXPos = 0;
            deltaYPos = 0;
            deltaX = 0;
            deltaY = 0;
            sprite.GetSnapDistance(this.xPos, this.yPos, out deltaXPos, out deltaYPos, out deltaX, out deltaY, pWidth, pHeight);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Piece))
            {
                return false;
            }
            Piece p = obj as Piece;
            return (p.x == this.x && p.y == this.y);
        }

        public override int GetHashCode()
        {
            // Distinct for y from 0 to 999; for example, (2, 5) hashes to 2005.
            return x * 1000 + y;
        }
        public bool EqualGroup(Piece p)
        {
            if (group == null || p.group == null)
            {
                return false;
            }
            return this.group.id == p.group.id;
        }
    }
}
