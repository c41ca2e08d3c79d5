/*
 * Builds a vertical card with an image, a centred text block and then either one centred button or
 * a horizontal pair of buttons, sizing each part as a fraction of the screen size held by
 * MainActivity.Instance. A non-null buttonCenterText picks the single-button form; otherwise the
 * pair is built. Each button created gets a private Click handler that invokes the Action stored
 * in the matching field. A null text makes the constructor return before anything is set up or
 * added.
 */
using System;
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
	public class MessageBox : LinearLayout
	{		
		public MessageBox(Context context, int res, string text, string buttonCenterText, string button1Text, string button2Text, Action buttonCenterAction, Action button1Action, Action button2Action)
        : base(context)
        {
            // With null text the card is left empty: no children, and the orientation and layout
            // params stay at their defaults.
            if (text == null) return;

            this.Orientation = Android.Widget.Orientation.Vertical;

            ImageView image = new ImageView(context);
            TextView textView = new TextView(context);

            // The image spans the full width and is a tenth of the screen height tall (1080 px
            // screen → 108 px); FitCenter scales the bitmap inside that box without cropping.
            LinearLayout.LayoutParams imageLayout = new LinearLayout.LayoutParams(LayoutParams.MatchParent, MainActivity.Instance.screenHeight / 10);
            imageLayout.SetMargins(0, 30, 0, 0);
            image.SetImageBitmap(BitmapFactory.DecodeResource(MainActivity.Instance.Resources, res));
            image.SetScaleType(ImageView.ScaleType.FitCenter);
            image.LayoutParameters = imageLayout;

            // The text column is a third of the screen width (1920 → 640 px) and grows in height
            // as the text wraps.
            LinearLayout.LayoutParams textViewLayout = new LinearLayout.LayoutParams(MainActivity.Instance.screenWidth / 3, LayoutParams.WrapContent);
            textViewLayout.SetMargins(15, 0, 15, 20);
            textView.LayoutParameters = textViewLayout;

            textView.Text = text;
            textView.Typeface = FontCache.Get("Futura.otf", context);
            textView.SetTextColor(Color.Argb(255, 26, 26, 26));
            textView.SetTextSize(ComplexUnitType.Sp, 16);
            textView.TextAlignment = TextAlignment.Center;
            textView.Gravity = GravityFlags.CenterHorizontal;
            // Adds 5 extra pixels between lines and keeps the spacing multiplier at 1.
            textView.SetLineSpacing(5, 1);

            AddView(image);
            AddView(textView);

             // When buttonCenterText is set, button1Text, button2Text and their actions are never
             // read.
             if (buttonCenterText != null)
            {
                Button buttonCenter = new Button(context);
                buttonCenter.SetBackgroundResource(Resource.Drawable.button);
                buttonCenter.Text = buttonCenterText;
                buttonCenter.SetTextSize(ComplexUnitType.Sp, 16);
                buttonCenter.Typeface = FontCache.Get("Futura.otf", context);
                buttonCenter.SetTextColor(Color.White);
                buttonCenter.SetPaddingRelative(10, 10, 10, 10);

                // The button is a ninth of the screen width (1920 → 213 px); the integer division
                // drops the remainder.
                LinearLayout.LayoutParams buttonCenterParam = new LinearLayout.LayoutParams(MainActivity.Instance.screenWidth / 9, LayoutParams.WrapContent);
                buttonCenterParam.Gravity = GravityFlags.CenterHorizontal;
                buttonCenterParam.SetMargins(20, 15, 20, 30);
                buttonCenter.LayoutParameters = buttonCenterParam;

                // Stored so that Button_Center_Click can run it later; the click needs this action
                // to be non-null.
                buttonCenterClick = buttonCenterAction;

                buttonCenter.Click += Button_Center_Click;

                AddView(buttonCenter);
            }
            else
            {
                LinearLayout buttonLayout = new LinearLayout(context);
                buttonLayout.Orientation = Android.Widget.Orientation.Horizontal;

                LinearLayout.LayoutParams ButtonLayoutParam = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                ButtonLayoutParam.Gravity = GravityFlags.Center;
                buttonLayout.LayoutParameters = ButtonLayoutParam;

                Button button1 = new Button(context);

                // The same params object is reused for button2, so both buttons share one width
                // and one set of margins.
                LinearLayout.LayoutParams buttonParam = new LinearLayout.LayoutParams(MainActivity.Instance.screenWidth / 9, LayoutParams.WrapContent);
                buttonParam.SetMargins(20, 15, 20, 30);
                button1.LayoutParameters = buttonParam;

                button1.SetBackgroundResource(Resource.Drawable.button);
                button1.Text = button1Text;
                button1.Typeface = FontCache.Get("Futura.otf", context);
                button1.SetTextColor(Color.White);

                button1Click = button1Action;

                button1.Click += Button1_Click;

                button1.SetTextSize(ComplexUnitType.Sp, 16);
                button1.SetPaddingRelative(10, 10, 10, 10);

                Button button2 = new Button(context);
                button2.LayoutParameters = buttonParam;
                button2.SetBackgroundResource(Resource.Drawable.button);
                button2.Text = button2Text;
                button2.Typeface = FontCache.Get("Futura.otf", context);
                button2.SetTextColor(Color.White);

                button2Click = button2Action;

                button2.Click += Button2_Click;

                button2.SetTextSize(ComplexUnitType.Sp, 16);
                button2.SetPaddingRelative(10, 10, 10, 10);

                // Children are added in order, so button1 sits to the left of button2.
                AddView(buttonLayout);
                buttonLayout.AddView(button1);
                buttonLayout.AddView(button2);
            }

            // The card wraps its content; MessageDialog replaces these params with centred ones
            // after construction.
            this.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        /// <summary>
        /// Only the fields for the buttons that were actually created get assigned; the others stay
        /// null and no button is wired to them.
        /// </summary>
        Action buttonCenterClick;
        Action button1Click;
        Action button2Click;

        private void Button2_Click(object sender, EventArgs e)
        {
            // Requires button2Action to have been non-null, since the stored action is invoked
            // without a check.
            button2Click.Invoke();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Requires button1Action to have been non-null.
            button1Click.Invoke();
        }

        private void Button_Center_Click(object sender, EventArgs e)
        {
            // Requires buttonCenterAction to have been non-null.
            buttonCenterClick.Invoke();
        }
    }
}
