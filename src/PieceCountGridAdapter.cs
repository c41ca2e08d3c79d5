/*
 * Fills the thumbnail grid with PuzzleDatabase's piece-count entries, read afresh on each call,
 * and a tap passes the chosen entry to MainView.OpenPieceCount.
 */
using System.Linq;
using Android.Content;

namespace JigsawPuzzlesPro
{
	public class PieceCountGridAdapter : ThumbnailGridAdapter
	{
		public PieceCountGridAdapter(Context context, MainView mainView) : base(context, mainView)
		{
		}

		public override int Count => PuzzleDatabase.Instance.PieceCounts.Count;

		protected override string GetThumbnailUrl(int position)
		{
			// ElementAt counts through Values in enumeration order, so thumbnails and taps share
			// one ordering.
			return PuzzleDatabase.Instance.PieceCounts.Values.ElementAt(position).ThumbnailUrl;
		}

		protected override void OnItemClick(int position)
		{
			mainView.OpenPieceCount(PuzzleDatabase.Instance.PieceCounts.Values.ElementAt(position));
		}
	}
}
