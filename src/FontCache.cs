/*
 * Loads Android asset typefaces by file name and memoizes them in a static table, so each asset is
 * created once per process and shared afterward.
 */
using Android.Content;
using Android.Graphics;
using System.Collections;

namespace JigsawPuzzlesPro
{
    public class FontCache
    {
        private static Hashtable fontCache = new Hashtable();

        public static Typeface Get(string name, Context context)
        {
            Typeface tf = (Typeface)fontCache[name];
            if (tf == null)
            {
                tf = Typeface.CreateFromAsset(context.Assets, name);
                fontCache.Add(name, tf);
            }
            return tf;
        }
    }
}
