using Android.Content;

namespace JigsawPuzzlesPro
{
	/// <summary>
	/// Shows PuzzleDatabase.CurrentPuzzles, read when the grid asks, because MainView sets this adapter before it
	/// fills the list.
	/// </summary>
	public class CategoryPuzzleGridAdapter : ThumbnailGridAdapter
	{
		public CategoryPuzzleGridAdapter(Context context, MainView mainView) : base(context, mainView)
		{
		}

		public override int Count => PuzzleDatabase.Instance.CurrentPuzzles.Count;

		protected override string GetThumbnailUrl(int position)
		{
			return PuzzleDatabase.Instance.CurrentPuzzles[position].ThumbnailUrl;
		}

		protected override void OnItemClick(int position)
		{
			mainView.ShowPreview(PuzzleDatabase.Instance.CurrentPuzzles[position]);
		}
	}
}
