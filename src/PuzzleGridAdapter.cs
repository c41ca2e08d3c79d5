/*
 * Lists puzzles in a thumbnail grid, and a tap opens MainView's preview of that puzzle.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace JigsawPuzzlesPro
{
	/// <summary>
	/// Every catalogue puzzle, the newest (highest id) first.
	/// </summary>
	public class PuzzleGridAdapter : ThumbnailGridAdapter
	{
		List<Puzzle> puzzles;

		public PuzzleGridAdapter(Context context, MainView mainView) : base(context, mainView)
		{
			// The sorted copy is taken once, so later database changes show only in a new adapter.
			puzzles = PuzzleDatabase.Instance.Puzzles.Values.OrderByDescending(p => p.PuzzleId).ToList();
		}

		public override int Count => puzzles.Count;

		protected override string GetThumbnailUrl(int position)
		{
			return puzzles[position].ThumbnailUrl;
		}

		protected override void OnItemClick(int position)
		{
			mainView.ShowPreview(puzzles[position]);
		}
	}
}
