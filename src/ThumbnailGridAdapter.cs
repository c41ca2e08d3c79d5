using Android.Content;
using Android.Views;
using Android.Widget;
using Square.Picasso;

namespace JigsawPuzzlesPro
{
	/// <summary>
	/// Base of the menu grid adapters: each item is a thumbnail as wide as the grid's column, loaded under the "Image"
	/// tag that MainView pauses, resumes and cancels; a tap runs OnItemClick.
	/// </summary>
	public abstract class ThumbnailGridAdapter : BaseAdapter
	{
		protected Context context;
		protected MainView mainView;

		protected ThumbnailGridAdapter(Context context, MainView mainView)
		{
			this.context = context;
			this.mainView = mainView;
		}

		protected abstract string GetThumbnailUrl(int position);

		protected abstract void OnItemClick(int position);

		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ImageView image = new ImageView(context);
			image.SetScaleType(ImageView.ScaleType.FitCenter);
			image.LayoutParameters = new AbsListView.LayoutParams(mainView.ColumnWidth, mainView.ColumnWidth);
			image.Click += (sender, e) => OnItemClick(position);

			Picasso.With(context).Load(GetThumbnailUrl(position)).Tag("Image").Into(image);
			return image;
		}
	}
}
