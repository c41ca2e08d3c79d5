using Android.Content;

namespace JigsawPuzzlesPro
{
	/// <summary>
	/// The saved games, with thumbnails from their local files; a tap resumes one. A long press is MainView's delete
	/// dialog.
	/// </summary>
	public class SavedPuzzlesGridAdapter : ThumbnailGridAdapter
	{
		public SavedPuzzlesGridAdapter(Context context, MainView mainView) : base(context, mainView)
		{
		}

		public override int Count => PuzzleDatabase.Instance.SavedPuzzles.Count;

		protected override string GetThumbnailUrl(int position)
		{
			return PuzzleDatabase.Instance.SavedPuzzles[position].ThumbnailUrl;
		}

		protected override void OnItemClick(int position)
		{
			mainView.StartSavedPuzzle(PuzzleDatabase.Instance.SavedPuzzles[position]);
		}
	}
}
