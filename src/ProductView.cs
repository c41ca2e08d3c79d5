/*
 * Shows a puzzle's preview image over a dimmed full-screen overlay, with Picasso loading the image
 * from puzzle.PreviewUrl. The action button is added only after a successful load. A puzzle with a
 * ProductId not yet owned according to BillingManager gets a Buy button carrying the fetched
 * price; any other puzzle gets a Start button. A failed load shows an error MessageDialog that
 * removes itself on Ok. A touch the button does not consume removes the overlay.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Square.Picasso;
using Android.Graphics;

namespace JigsawPuzzlesPro
{
	
	public class ProductView : RelativeLayout, View.IOnTouchListener
	{
        private ImageView imageView;
        private Button button;

        private Puzzle puzzle;

        public ProductView(Context context, Puzzle puzzle) : base(context)
        {
            this.puzzle = puzzle;
            // Black at alpha 150 of 255 dims the screen behind the preview.
            this.SetBackgroundColor(Color.Argb(150, 0, 0, 0));
            this.SetOnTouchListener(this);
            this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            imageView = new ImageView(context);
            // The image box is 90% of each screen dimension (1920×1080 → 1728×972), centred.
            RelativeLayout.LayoutParams layoutImage = new RelativeLayout.LayoutParams((int)(MainActivity.Instance.screenWidth * 0.9f), (int)(MainActivity.Instance.screenHeight * 0.9f));
            layoutImage.AddRule(LayoutRules.CenterInParent);
            imageView.LayoutParameters = layoutImage;
            imageView.SetScaleType(ImageView.ScaleType.CenterInside);

            button = new Button(context);
            button.SetBackgroundResource(Resource.Drawable.messageboxbackground);
            button.Typeface = FontCache.Get("Futura.otf", context);
            button.SetTextColor(Color.Argb(255, 26, 26, 26));
            RelativeLayout.LayoutParams layoutButton = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            layoutButton.AddRule(LayoutRules.AlignParentBottom);
            layoutButton.AddRule(LayoutRules.CenterHorizontal);
            button.LayoutParameters = layoutButton;
            button.SetTextSize(ComplexUnitType.Sp, 20);
            // Lifts the bottom-aligned button by 15% of the screen height (1080 → 162 px).
            button.TranslationY = -MainActivity.Instance.screenHeight * 0.15f;
            button.SetPaddingRelative(40,20,40,20);
            
            // The button is not added here, so if loading fails no button ever appears.
            Picasso.With(MainActivity.Instance).Load(puzzle.PreviewUrl).Tag("Image").Fit().CenterInside().Into(imageView, OnImageSuccess, OnImageFailed);

            AddView(imageView);

        }

        void OnImageSuccess()
        {
            // A null ProductId or an already owned product both lead to the free Start button.
            if (puzzle.ProductId != null && !BillingManager.Instance.HasProduct(puzzle.ProductId))
            {
                LoadProduct(puzzle.ProductId);
            }
            else
            {
                LoadFreeProduct();
            }

        }

        void OnImageFailed(Exception ex)
        {
            // Declared first so the lambda captures the variable and reads the dialog assigned to
            // it afterwards, once Ok is pressed.
            MessageDialog msgError = null;

            Action action = () =>
            {
                MainActivity.RemoveFromMainView(msgError);
            };

            msgError = new MessageDialog(MainActivity.Instance, Resource.Drawable.error, MainActivity.Instance.Resources.GetText(Resource.String.ImageNotFound), MainActivity.Instance.Resources.GetText(Resource.String.Ok), null,null, action, null, null);

            MainActivity.AddToMainView(msgError);

        }

        private void Button_Click_Free(object sender, EventArgs e)
        {
            GameManager.Instance.StartPuzzle(puzzle);
            Reporter.LogAction("Starting Puzzle: " + puzzle.PuzzleId.ToString());
        }

        private void Button_Click_Paid(object sender, EventArgs e)
        {
            BillingManager.Instance.BuyPuzzle(puzzle);
            Reporter.LogAction("Buying Puzzle: " + puzzle.PuzzleId.ToString());
        }

        /// <summary>
        /// Removes the whole overlay, including a button that is still waiting for its price.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
		{
            MainActivity.RemoveFromMainView(this);
            return true;
		}

        /// <summary>
        /// async void: the price is awaited, and the button is then labelled and added when
        /// execution resumes. Call it at most once per view, because AddView throws for a button
        /// that already has a parent.
        /// </summary>
        public async void LoadProduct(string productId)
        {
            string price = await BillingManager.Instance.GetProductPrice(productId);

            string buy = MainActivity.Instance.Resources.GetText(Resource.String.Buy);

            // A null price gives the Buy text alone; otherwise the Buy text, a space, then the
            // price string.
            button.Text = price == null ? buy : buy + " " + price;

            AddView(button);

            button.Click += Button_Click_Paid;
        }

        /// <summary>
        /// Like LoadProduct, this adds the button, so it may run only once and never after
        /// LoadProduct.
        /// </summary>
        public void LoadFreeProduct()
        {
            button.Text = MainActivity.Instance.Resources.GetText(Resource.String.Start);
            AddView(button);
            button.Click += Button_Click_Free;
        }
    }
}
