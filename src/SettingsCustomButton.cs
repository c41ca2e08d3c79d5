/*
 * An image button positioned by an absolute frame inside a RelativeLayout, showing one drawable
 * for on and another for off, and running a supplied action on click. A click does not change the
 * state by itself; the action has to call Toggle to flip the flag and swap the image.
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
	public class SettingsCustomButton : ImageButton
	{
		private Action action;

		private int resOn;
		private int resOff;

		private bool isOn;

		public SettingsCustomButton(Action action, int resOn, int resOff, bool isOn, RectF frame, Context context) : base(context)
		{
			this.action = action;
			this.isOn = isOn;
			this.resOff = resOff;
			this.resOn = resOn;
			
			SetBackgroundColor(Color.Transparent);

			SetPadding(0, 0, 0, 0);

			// The frame's width and height are truncated to whole pixels; Left and Top become
			// margins, so the parent must be a RelativeLayout.
			RelativeLayout.LayoutParams textParam = new RelativeLayout.LayoutParams((int)frame.Width(), (int)frame.Height());

			textParam.LeftMargin = (int)(frame.Left);
			textParam.TopMargin = (int)(frame.Top);
			this.SetScaleType(ImageView.ScaleType.FitCenter);

			LayoutParameters = textParam;

			if (isOn)
			{
				this.SetImageBitmap(BitmapFactory.DecodeResource(context.Resources, resOn));
			}
			else
			{
				this.SetImageBitmap(BitmapFactory.DecodeResource(context.Resources, resOff));
			}

			Click += SettingsCustomButton_Click;
		}

		void SettingsCustomButton_Click(object sender, EventArgs e)
		{
			action.Invoke();
		}

		/// <summary>
		/// Flips only the local flag and the image; nothing is persisted here.
		/// </summary>
		public void Toggle()
		{
			isOn = !isOn;

			if (isOn)
			{
				this.SetImageBitmap(BitmapFactory.DecodeResource(MainActivity.Instance.Resources, resOn));
			}
			else
			{
				this.SetImageBitmap(BitmapFactory.DecodeResource(MainActivity.Instance.Resources, resOff));
			}
		}
	}
}
