/*
 * Fills the thumbnail grid with PuzzleDatabase's categories, read afresh on each call, and a tap
 * passes the chosen category to MainView.OpenCategory.
 */
using System.Linq;
using Android.Content;

namespace JigsawPuzzlesPro
{
	public class CategoryGridAdapter : ThumbnailGridAdapter
	{
		public CategoryGridAdapter(Context context, MainView mainView) : base(context, mainView)
		{
		}

		public override int Count => PuzzleDatabase.Instance.Categories.Count;

		protected override string GetThumbnailUrl(int position)
		{
			// ElementAt counts through Values in enumeration order, so thumbnails and taps share
			// one ordering.
			return PuzzleDatabase.Instance.Categories.Values.ElementAt(position).ThumbnailUrl;
		}

		protected override void OnItemClick(int position)
		{
			mainView.OpenCategory(PuzzleDatabase.Instance.Categories.Values.ElementAt(position));
		}
	}
}
