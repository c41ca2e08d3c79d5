/*
 * A lazily created single text view, built with MainActivity.Instance as its context, that shows a
 * centred message over the main view. ShowTextMessage adds the view the first time and afterwards
 * only replaces the text; RemoveTextMessage takes it off. isVisible records whether the view is
 * currently added, so repeated show or remove calls never add or remove it twice.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Graphics;

namespace JigsawPuzzlesPro
{
	public class TextMessage : TextView
	{
		private static TextMessage instance;

		/// <summary>
		/// The first access creates the view, so MainActivity.Instance must already be set by then.
		/// </summary>
		public static TextMessage Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new TextMessage(MainActivity.Instance);
		    	}
				return instance;
			}
		}

		private bool isVisible = false;

		public TextMessage(Context context) : base(context)
		{
			this.TextAlignment = TextAlignment.Center;
			// The size is 26 raw pixels, not scaled by screen density.
			SetTextSize(ComplexUnitType.Px, 26);
			Typeface = FontCache.Get("Futura.otf", context);

			RelativeLayout.LayoutParams param = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
			param.AddRule(LayoutRules.CenterInParent);
			this.LayoutParameters = param;

			Text = "";
			Gravity = GravityFlags.Center;
			SetTextColor(Color.Argb(255, 26, 26, 26));
			// The full-width view is shifted right by half the side strip's width (1080 → 108 px),
			// which centres the text over the area to the right of the strip.
			this.TranslationX = MainActivity.Instance.screenHeight / 10;
		}

		/// <summary>
		/// Calling this again while the view is shown only replaces the text.
		/// </summary>
		public void ShowTextMessage(string text)
		{
			this.Text = text;
			if (!isVisible)
			{
				MainActivity.AddToMainView(this);
				isVisible = true;
			}
		}

		public void RemoveTextMessage()
		{
			if (isVisible)
			{
				MainActivity.RemoveFromMainView(this);
				isVisible = false;
			}
		}
	}
}
