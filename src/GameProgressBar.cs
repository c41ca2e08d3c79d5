/*
 * Draws a vertical progress meter: a percentage label near the top, an outlined box below it, and
 * a filled bar inside the box that grows upward with progress. The constructor stores the newest
 * instance in the static Instance field so other code can reach it. UpdateProgress stores a new
 * fraction and invalidates the view so OnDraw repaints with it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace JigsawPuzzlesPro
{
	public class GameProgressBar : View
	{
		float height;
		float width;
		Paint strokePaint;
		Paint fillPaint;
		Paint textPaint;

		/// <summary>
		/// Progress is a fraction, not a percent; until the first UpdateProgress call it draws as
		/// "45%".
		/// </summary>
		float progress = 0.45f;

		public static GameProgressBar Instance;

		public GameProgressBar(Context context, float width, float height) : base(context)
		{
			Instance = this;

			this.width = width;
			this.height = height;

			strokePaint = new Paint(PaintFlags.AntiAlias);
			strokePaint.SetStyle(Paint.Style.Stroke);
			strokePaint.Color = Color.Argb(255, 243, 238, 229);
			strokePaint.StrokeWidth = 3;

			fillPaint = new Paint(PaintFlags.AntiAlias);
			fillPaint.SetStyle(Paint.Style.Fill);
			fillPaint.Color = Color.Argb(255, 243, 238, 229);

			textPaint = new Paint(PaintFlags.AntiAlias);
			textPaint.SetTypeface(FontCache.Get("Futura.otf", context));
			textPaint.SetStyle(Paint.Style.Fill);
			textPaint.Color = Color.Argb(255, 243, 238, 229);
			textPaint.TextSize = 15;
			textPaint.TextAlign = Paint.Align.Center;
		}

		protected override void OnDraw(Canvas canvas)
		{
			// The cast truncates rather than rounds, so a progress of 0.456 is labelled "45%".
			canvas.DrawText(((int)(progress * 100)).ToString() + "%", width * 0.5f, height * 0.15f, textPaint);
			canvas.DrawRect(width * 0.4f, height * 0.25f, width * 0.6f, height * 0.75f, strokePaint);

			// The bar's bottom stays at 72% of the height and its top rises by progress times 44%
			// of the height, so 0.5 puts the top at 0.50 and 1.0 at 0.28, just inside the
			// outline's 0.25 to 0.75 band.
			canvas.DrawRect(width * 0.45f, height * (0.72f - progress * 0.44f), width * 0.55f, height * 0.72f, fillPaint);
		}

		public void UpdateProgress(float progress)
		{
			this.progress = progress;
			Invalidate();
		}
	}
}
