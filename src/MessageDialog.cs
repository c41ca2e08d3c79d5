/*
 * Places a MessageBox in the centre of a transparent full-screen layer that consumes every touch
 * reaching it, so views underneath get no input while the dialog is shown. Closing the dialog is
 * left to the button actions. ShowError builds one of these with the error image, the Error string
 * followed by the message, and a single Ok button that runs the given action.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Graphics;

namespace JigsawPuzzlesPro
{	
	public class MessageDialog : RelativeLayout, View.IOnTouchListener
	{
        private MessageBox messageBox;

        public MessageDialog(Context context, int res, string text, string buttonCenterText, string button1Text, string button2Text, Action buttonCenterAction, Action button1Action, Action button2Action)
            : base(context)
        {
            // Transparent, so the screen behind stays visible while the layer still intercepts
            // touches.
            this.SetBackgroundColor(Color.Transparent);
            this.SetOnTouchListener(this);
            this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            // The MessageBox gets its own centred params below, which replace the wrap-content
            // params it set for itself.
            messageBox = new MessageBox(context, res, text, buttonCenterText, button1Text, button2Text, buttonCenterAction, button1Action, button2Action);

            LayoutParams param = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            param.AddRule(LayoutRules.CenterInParent);
            messageBox.LayoutParameters = param;
            messageBox.SetBackgroundResource(Resource.Drawable.messageboxbackground);

            AddView(messageBox);
        }


		/// <summary>
		/// Returning true consumes the touch but does not close the dialog; only a button action
		/// can remove it.
		/// </summary>
		public bool OnTouch(View v, MotionEvent e)
		{
			return true;
		}

        /// <summary>
        /// The message is appended directly after the Error string with no separator. The dialog
        /// stays up until the action removes it from the main view.
        /// </summary>
        public static void ShowError(string message, Action action)
        {
            MainActivity.AddToMainView(new MessageDialog(MainActivity.Instance, Resource.Drawable.error, MainActivity.Instance.Resources.GetText(Resource.String.Error) + message, MainActivity.Instance.Resources.GetText(Resource.String.Ok), null, null, action, null, null));
        }

	}
}
