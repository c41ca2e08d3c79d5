/*
 * Keeps a set of joined pieces and moves, snaps or rotates them as one unit. AddPiece also points
 * the piece back at this group, and the group's identity is its integer id alone.
 */
using Android.Widget;
using System.Collections.Generic;

namespace JigsawPuzzlesPro

{
    public class PieceGroup
    {
        public HashSet<Piece> list;
        public int id;

        public PieceGroup(int id)
        {
            this.list = new HashSet<Piece>();
            this.id = id;
        }
        public void AddPiece(Piece piece)
        {
            piece.group = this;
            list.Add(piece);
        }

        public void MoveBy(float x, float y)
        {
            foreach (Piece p in list)
            {
                p.MoveBy(x, y);
            }
        }

        /// <summary>
        /// Takes the snap offset from whichever piece the set enumerates first and applies it
        /// unchanged to all members, so the group keeps its shape; an empty set leaves the deltas
        /// at zero.
        /// </summary>
        public void Snap(float pWidth, float pHeight)
        {
            int deltaXPos = 0;
            int deltaYPos = 0;
            float deltaX = 0;
            float deltaY = 0;
            foreach (Piece p in list)
            {
                p.GetSnapDistance(out deltaXPos, out deltaYPos, out deltaX, out deltaY, pWidth, pHeight);
                break;
            }

            foreach (Piece p in list)
            {
                p.GroupSnap(deltaX, deltaY, deltaXPos, deltaYPos);
            }

        }

        public void Rotate(Piece piece)
        {
            
            // Each member turns around the given piece's cell, using the board cell size held by
            // PuzzleManager.
            foreach (Piece p in list)
            {
                p.RotateAroundPiece(piece, PuzzleManager.Instance.pWidth, PuzzleManager.Instance.pHeight);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is PieceGroup))
            {
                return false;
            }
            PieceGroup p = obj as PieceGroup;
            return (p.id == this.id);
        }

        public override int GetHashCode()
        {
            return id;
        }
    }
}
