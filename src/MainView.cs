/*
 * Shows one of five main-menu pages in a grid: categories, piece counts, new puzzles, saved
 * puzzles, or settings. Each Open method calls ClearPage, records the page in currentSelection,
 * and then either shows a text message with no adapter (no internet, loading, or calibrating) or
 * applies a layout and installs the matching adapter with a transparent selector. currentSelection
 * controls later behaviour: long-press deletion works only on the saved-puzzles page, and
 * ClearPage removes the settings overlay only when leaving settings. Image requests tagged "Image"
 * are cancelled when the page changes and paused during fling scrolls.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using static Android.Widget.AdapterView;
using static Android.Widget.AbsListView;
using Square.Picasso;

namespace JigsawPuzzlesPro
{
	public class MainView : GridView, IOnScrollListener
	{
		SettingsView settingsView;

		/// <summary>
		/// Grid width in centimetres is the screen width minus 20% of the screen height, both in
		/// centimetres; pixelsPerCentimeter turns the centimetre sizes in NormalLayout into pixels.
		/// </summary>
		public float widthInCentimeters;
		public float pixelsPerCentimeter;

		/// <summary>
		/// Page codes: 0 categories, 1 piece counts, 2 new puzzles, 3 saved puzzles, 4 settings; it
		/// starts at 0.
		/// </summary>
		int currentSelection;

		public MainView(Context context) : base(context)
		{
			widthInCentimeters = MainActivity.Instance.screenWidthCm - MainActivity.Instance.screenHeightCm * 0.2f;
			pixelsPerCentimeter = MainActivity.Instance.screenWidth / MainActivity.Instance.screenWidthCm;

			this.SetBackgroundColor(Color.Transparent);

			ItemClick += (sender, args) => 
			{
				GetItemAtPosition(args.Position);
			};

			ItemLongClick += MainView_ItemLongClick;

			LinearLayout.LayoutParams scrollLayout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
			LayoutParameters = scrollLayout;
			VerticalScrollBarEnabled = false;
			// Scroll state changes go to OnScrollStateChanged, which pauses and resumes image
			// loading.
			SetOnScrollListener(this);

			OpenCategories();
		}

		void NormalLayout()
		{
			// The column count depends on the physical width: 8 cm gives 3 columns, 12 cm gives 4,
			// and 15 cm or more gives 5.
			if (widthInCentimeters < 10)
				SetNumColumns(3);
			else if (widthInCentimeters < 15)
				SetNumColumns(4);
			else
				SetNumColumns(5);
			
			// Columns are 2.5 cm wide with 1 cm between rows and 0.5 cm padding at the top and
			// bottom; StretchSpacingUniform puts the leftover width into the gaps between columns.
			SetColumnWidth((int)(pixelsPerCentimeter * 2.5f));
			SetVerticalSpacing((int)(pixelsPerCentimeter * 1f));
			this.SetPadding(0, (int)(pixelsPerCentimeter * 0.5f), 0, (int)(pixelsPerCentimeter * 0.5f));
			StretchMode = StretchMode.StretchSpacingUniform;
			// Turning off padding clipping lets items scroll through the top and bottom padding
			// instead of being cut off at its edge.
			SetClipToPadding(false);
		}

		void PieceCountLayout()
		{
			SetNumColumns(5);
			// The column width is a sixth of the screen width minus a fifth of the height; on a
			// 1920 by 1080 screen that gives (1920 - 216) / 6 = 284 px, and the row spacing is
			// 1080 / 15 = 72 px.
			SetColumnWidth((MainActivity.Instance.screenWidth - (MainActivity.Instance.screenHeight / 5)) / 6);
			SetVerticalSpacing(MainActivity.Instance.screenHeight / 15);
			// VerticalSpacing reads back the spacing set just above, so the top and bottom padding
			// equal the row gap.
			this.SetPadding(0, VerticalSpacing, 0, VerticalSpacing);
		}

		void MainView_ItemLongClick(object sender, ItemLongClickEventArgs e)
		{
			try
			{
				// Deletion is offered only on the saved-puzzles page; a long press on any other
				// page does nothing.
				if (currentSelection == 3)
				{
					MessageDialog msgDelete = null;
					Action closeDeleteDialog = () =>
					{
						MainActivity.RemoveFromMainView(msgDelete);
					};
					// After the saved puzzle at the pressed position has been deleted, the dialog
					// closes and the page is rebuilt so the grid shows the shorter list.
					Action deletePuzzle = async () =>
					{
						await PuzzleDatabase.Instance.DeleteSavedPuzzle(e.Position);
						MainActivity.RemoveFromMainView(msgDelete);
						OpenMyPuzzles();
					};
					msgDelete = new MessageDialog(MainActivity.Instance, Resource.Layout.messageDialog, MainActivity.Instance.Resources.GetText(Resource.String.DeletePuzzle), null, MainActivity.Instance.Resources.GetText(Resource.String.No), MainActivity.Instance.Resources.GetText(Resource.String.Yes), null, closeDeleteDialog, deletePuzzle);
					MainActivity.AddToMainView(msgDelete);
				}
			}
			catch (Exception ex)
			{
				// If building the dialog throws, the error message is shown and the saved-puzzles
				// page is reopened.
				MessageDialog.ShowError(ex.Message, OpenMyPuzzles);
			}
		}

		public void OpenCategories()
		{
			// ClearPage runs before currentSelection is updated so it still sees the old page and
			// can remove the settings overlay when leaving it.
			ClearPage();

			currentSelection = 0;

			// The internet check comes first, so without a connection the "no internet" message is
			// shown even if categories are already loaded.
			if (!GameManager.Instance.CheckInternetConnection())
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.NoInternet));
			}
			else if (PuzzleDatabase.Instance.Categories == null || PuzzleDatabase.Instance.Categories.Count == 0)
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.Loading));
			}
			else
			{
				NormalLayout();

				Adapter = new CategoryGridAdapter(MainActivity.Instance, this);

				// Both the pressed and selected states draw transparent, which hides the grid's
				// default highlight behind tapped items.
				Android.Graphics.Drawables.StateListDrawable sld = new Android.Graphics.Drawables.StateListDrawable();
				sld.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				sld.AddState(new int[] { Android.Resource.Attribute.StateSelected }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				Selector = sld;
			}

			Analytics.SendScreen("Categories");
		}

		public void OpenCategory(Category category)
		{
			// This neither clears the page nor changes currentSelection, so the page code stays at
			// its previous value while a category's puzzles are listed.
			NormalLayout();

			Adapter = new CategoryPuzzleGridAdapter(MainActivity.Instance, this);
			// The adapter is installed before the category's puzzles are requested from
			// PuzzleDatabase.
			PuzzleDatabase.Instance.GetCategoryPuzzles(category.Id);

			Android.Graphics.Drawables.StateListDrawable sld = new Android.Graphics.Drawables.StateListDrawable();
			sld.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
			sld.AddState(new int[] { Android.Resource.Attribute.StateSelected }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
			Selector = sld;

			// The screen name looks up Categories by the category's Id, so that Id must be a valid
			// index into Categories.
			Analytics.SendScreen("Category Puzzles - " + PuzzleDatabase.Instance.Categories[category.Id].Name);
		}

		public void OpenPieceCount(PieceCount pieceCount)
		{
			// Like OpenCategory, this keeps the current page code and reuses the category puzzle
			// adapter, here filled with puzzles for one piece count.
			NormalLayout();

			Adapter = new CategoryPuzzleGridAdapter(MainActivity.Instance, this);
			PuzzleDatabase.Instance.GetPieceCountPuzzles(pieceCount.Id);

			Android.Graphics.Drawables.StateListDrawable sld = new Android.Graphics.Drawables.StateListDrawable();
			sld.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
			sld.AddState(new int[] { Android.Resource.Attribute.StateSelected }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
			Selector = sld;

			Analytics.SendScreen("Piece Count Puzzles - " + pieceCount.Id);
		}

		public void OpenPieceCounts()
		{
			ClearPage();
			// Unlike the other pages, the piece-count layout is applied before the checks, so it
			// is already in place while a message is shown.
			PieceCountLayout();

			currentSelection = 1;

			if (!GameManager.Instance.CheckInternetConnection())
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.NoInternetPieceCounts));
			}
			else if (PuzzleDatabase.Instance.PieceCounts == null || PuzzleDatabase.Instance.PieceCounts.Count == 0)
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.Loading));
			}
			else
			{
				Adapter = new PieceCountGridAdapter(MainActivity.Instance, this);

				Android.Graphics.Drawables.StateListDrawable sld = new Android.Graphics.Drawables.StateListDrawable();
				sld.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				sld.AddState(new int[] { Android.Resource.Attribute.StateSelected }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				Selector = sld;
			}

			Analytics.SendScreen("Piece Counts");
		}

		public void OpenPuzzles()
		{
			ClearPage();

			currentSelection = 2;

			if (!GameManager.Instance.CheckInternetConnection())
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.NoInternetPuzzles));
			}
			else if (PuzzleDatabase.Instance.Puzzles == null || PuzzleDatabase.Instance.Puzzles.Count == 0)
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.Loading));
			}
			else
			{
				NormalLayout();

				Adapter = new PuzzleGridAdapter(MainActivity.Instance, this);

				Android.Graphics.Drawables.StateListDrawable sld = new Android.Graphics.Drawables.StateListDrawable();
				sld.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				sld.AddState(new int[] { Android.Resource.Attribute.StateSelected }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				Selector = sld;
			}

			Analytics.SendScreen("New Puzzles");
		}

		public void OpenMyPuzzles()
		{
			ClearPage();

			currentSelection = 3;

			// A null list and an empty list lead to the same message, and neither installs an
			// adapter.
			if (PuzzleDatabase.Instance.SavedPuzzles == null)
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.Callibrating));
			}
			else if (PuzzleDatabase.Instance.SavedPuzzles.Count == 0)
			{
				Adapter = null;
				TextMessage.Instance.ShowTextMessage(MainActivity.Instance.Resources.GetText(Resource.String.Callibrating));
			}
			else
			{
				NormalLayout();

				Adapter = new SavedPuzzlesGridAdapter(MainActivity.Instance, this);

				Android.Graphics.Drawables.StateListDrawable sld = new Android.Graphics.Drawables.StateListDrawable();
				sld.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				sld.AddState(new int[] { Android.Resource.Attribute.StateSelected }, new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
				Selector = sld;
			}

			Analytics.SendScreen("My Puzzles");
		}

		public void OpenSettings()
		{
			ClearPage();

			// Settings are not a grid page: the adapter is removed and a separate SettingsView is
			// added to the main view, and it is kept in a field so ClearPage can remove it later.
			Adapter = null;
			currentSelection = 4;

			settingsView = new SettingsView(MainActivity.Instance, this);
			MainActivity.AddToMainView(settingsView);

			Analytics.SendScreen("Settings");
		}

		void ClearPage()
		{
			// This cancels pending image requests tagged "Image" so that loads for the page being
			// left do not keep running.
			Picasso.With(MainActivity.Instance).CancelTag("Image");
			TextMessage.Instance.RemoveTextMessage();

			if (currentSelection == 4)
			{
				MainActivity.RemoveFromMainView(settingsView);
			}
		}

		public void StartSavedPuzzle(SavedPuzzle savedPuzzle)
		{
			GameManager.Instance.StartSavedPuzzle(savedPuzzle);
		}

		public void StartPuzzle(Puzzle puzzle)
		{
			// Pending thumbnail requests are cancelled before the game starts.
			Picasso.With(MainActivity.Instance).CancelTag("Image");
			GameManager.Instance.StartPuzzle(puzzle);
		}

		public void ShowPreview(Puzzle puzzle)
		{
			MainActivity.AddToMainView(new ProductView(MainActivity.Instance, puzzle));
		}

		public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
		{
		}

		public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
		{
			// Loading continues while the grid is idle or dragged by touch and pauses only during
			// a fling.
			if (scrollState == ScrollState.Idle || scrollState == ScrollState.TouchScroll)
			{
				Picasso.With(MainActivity.Instance).ResumeTag("Image");
			}
			else
			{
				Picasso.With(MainActivity.Instance).PauseTag("Image");
			}
		}
	}
}
