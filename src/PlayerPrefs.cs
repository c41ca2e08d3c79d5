/*
 * Keeps integer settings in one static dictionary loaded through SaveLoadManager.GetPrefs. Every
 * SetInt rewrites the whole dictionary to disk in the background.
 */
using System.Collections.Generic;
using Android.Content;

namespace JigsawPuzzlesPro
{
    public class 	PlayerPrefs
    {
        private static Dictionary<string, int> intValues;
        private static PlayerPrefs instance;
        public static PlayerPrefs Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new PlayerPrefs();
                }
                return instance;
            }
        }

		/// <summary>
		/// Sets the shared instance and replaces the static dictionary. A missing or unreadable
		/// file yields null, so it starts empty and saves that. The static methods need a
		/// constructor to have run first, since before that the dictionary is null.
		/// </summary>
		public PlayerPrefs()
		{
			instance = this;
			intValues = SaveLoadManager.Instance.GetPrefs();
			if(intValues == null)
            {
                intValues = new Dictionary<string, int>();
                Save();
            }
		}

        /// <summary>
        /// Adds a new key or overwrites an existing one, then persists all values.
        /// </summary>
        public static void SetInt(string property, int value)
        {
            
			if (HasInt(property))
			{
				intValues[property] = value;
			}
            else
            {
                intValues.Add(property, value);
            }
            Save();
        }

        public static int GetInt(string property, int defaultValue)
        {
            if(intValues.ContainsKey(property))
            {
                return intValues[property];
            }
            return defaultValue;
        }

        public static bool HasInt(string property)
        {
            if(intValues.ContainsKey(property))
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// The task returned by SavePrefs is not awaited, so the write finishes after SetInt
		/// returns.
		/// </summary>
		private static void Save()
		{
            if(intValues != null)
            SaveLoadManager.Instance.SavePrefs(intValues);
		}
    }
}
