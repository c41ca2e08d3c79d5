/*
 * Persists app data in the Android files directory. SharpSerializer in binary Burst mode stores
 * the database, preferences, finished-puzzle stats, the saved-puzzle list and per-puzzle records.
 * WebClient downloads the database and puzzle images, and bitmaps are written as PNG. Most methods
 * move file work onto Task.Run, and every serializer call is made under lockObject. Failures are
 * logged through Reporter. Some methods then return null or false, some only log, and the rest
 * throw a new Exception carrying just the original message.
 */
using System;

using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Util;
using Polenter.Serialization;

namespace JigsawPuzzlesPro
{
    public class SaveLoadManager
    {
        private static SaveLoadManager instance;
        public static SaveLoadManager Instance { 
            get
            {
                if (instance == null)
                    instance = new SaveLoadManager();

                return instance;
            }
        }

        /// <summary>
        /// One instance is shared by all reads and writes.
        /// </summary>
        SharpSerializer serializer;
        /// <summary>
        /// Held around every use of the shared serializer, so writes and reads from different
        /// worker threads do not interleave.
        /// </summary>
        readonly object lockObject = new object();
        private SaveLoadManager()
        {
            SharpSerializerBinarySettings settings = new SharpSerializerBinarySettings(BinarySerializationMode.Burst);
            serializer = new SharpSerializer(settings);
        }

        /// <summary>
        /// These paths are appended to FilesDir by string concatenation, hence the leading slash.
        /// For example, the record for puzzle 12 is FilesDir + "/jssav12.bin".
        /// </summary>
        const string prefsFile = "/jsprefs.bin";
        /// <summary>
        /// No leading slash because it is used as a file name under the puzzle image directory.
        /// </summary>
        const string backgroundPrefix = "jsbac";
        const string puzzleImageDir = "/savedPuzzles";
        const string atlasImageDir = "/savedPuzzles/Unfinished";
        const string savedPuzzlesListFile = "/jssav.bin";
        const string savedPuzzlePrefix = "/jssav";
        const string statsFile = "/jsstat.bin";
        const string databaseFile = "/jsdatabase.jgw";
        const string tempDatabaseFile = "/tempdatabase.jgw";
        /// <summary>
        /// The environment variable overrides the built-in download address when it is set.
        /// </summary>
        static readonly string databaseUrl = Environment.GetEnvironmentVariable("JIGSAW_DATABASE_URL") ?? "https://firebasestorage.googleapis.com/v0/b/YOUR_PROJECT_ID.appspot.com/o/jigsawFileNew.jgw?alt=media&token=YOUR_DOWNLOAD_TOKEN";

        /// <summary>
        /// Downloads the whole file into memory and writes it over the stored database. An empty
        /// response leaves the old file in place but still returns true; false is returned only
        /// when an exception occurs.
        /// </summary>
        public async Task<bool> GetDatabaseFromUrl()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Create a new WebClient instance.
                    using (WebClient myWebClient = new WebClient())
                    {
                        Uri myStringWebResource = new Uri(databaseUrl);
                        // Download the Web resource and save it into a data buffer.
                        byte[] myDataBuffer = myWebClient.DownloadData(myStringWebResource);
                        if (myDataBuffer.Length > 0)
                        {
                            File.WriteAllBytes(MainActivity.Instance.FilesDir + databaseFile, myDataBuffer);
                        }
                    }
                });

                return true;
            }
            catch (Exception e)
            {
                Reporter.LogAction("Database update failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Yields null when no database file exists; read errors are rethrown with only their
        /// message.
        /// </summary>
        public async Task<JigsawDatabase> GetDatabase()
        {
            try
            {
                return await Task.Run(() =>
                {
                    if (File.Exists(MainActivity.Instance.FilesDir + databaseFile))
                    {
                        return DeserializeFile<JigsawDatabase>(MainActivity.Instance.FilesDir + databaseFile);
                    }
                    else
                    {
                        return null;
                    }
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("GetDatabase Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Write failures are only logged, so callers cannot tell that stats were not saved.
        /// </summary>
        public async Task SaveFinishedPuzzles(int[] finishedPuzzles)
        {
            try
            {
                await Task.Run(() =>
                {
                    lock (lockObject)
                        serializer.Serialize(finishedPuzzles, MainActivity.Instance.FilesDir + statsFile);
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("SaveFinishedPuzzles Failed: " + e.Message);
            }
        }

        public async Task<int[]> GetFinishedPuzzles()
        {
            try
            {
                return await Task.Run(() =>
                {
                    if (File.Exists(MainActivity.Instance.FilesDir + statsFile))
                    {
                        return DeserializeFile<int[]>(MainActivity.Instance.FilesDir + statsFile);
                    }
                    else
                    {
                        return null;
                    }
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("GetFinishedPuzzles Failed: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Like SaveFinishedPuzzles, failures are only logged.
        /// </summary>
        public async Task SavePrefs(Dictionary<string, int> prefs)
        {
            try
            {
                await Task.Run(() =>
                {
                    lock (lockObject)
                        serializer.Serialize(prefs, MainActivity.Instance.FilesDir + prefsFile);
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("SavePrefs Failed: " + e.Message);
            }
        }

        /// <summary>
        /// Synchronous because the PlayerPrefs constructor needs the values immediately. A missing
        /// file and a failed read both return null.
        /// </summary>
        public Dictionary<string, int> GetPrefs()
        {
            try
            {
                if (File.Exists(MainActivity.Instance.FilesDir + prefsFile))
                {
                    return DeserializeFile<Dictionary<string, int>>(MainActivity.Instance.FilesDir + prefsFile);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Reporter.LogAction("GetPrefs Failed: " + e.Message);
                return null;
            }
        }

        public async Task SaveSavedPuzzleList(List<SavedPuzzle> savedPuzzles)
        {
            try
            {
                await Task.Run(() =>
                         {
                             lock (lockObject)
                                serializer.Serialize(savedPuzzles, MainActivity.Instance.FilesDir + savedPuzzlesListFile);
                         });
            }
            catch (Exception e)
            {
                Reporter.LogAction("SaveSavedPuzzleList Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        public async Task<List<SavedPuzzle>> GetSavedPuzzleList()
        {
            try
            {
                return await Task.Run(() =>
                {
                    if (File.Exists(MainActivity.Instance.FilesDir + savedPuzzlesListFile))
                    {
                        return DeserializeFile<List<SavedPuzzle>>(MainActivity.Instance.FilesDir + savedPuzzlesListFile);
                    }
                    else
                    {
                        return null;
                    }
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("GetSavedPuzzleList Failed: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the puzzle image directory on first use and saves the downloaded bytes under the
        /// given file name inside it.
        /// </summary>
        public async Task SaveUrlToFile(string url, string filename)
        {
            try
            {
                await Task.Run(() =>
                {
                    using (WebClient myWebClient = new WebClient())
                    {
                        Uri myStringWebResource = new Uri (url);
                        // Download the Web resource and save it into a data buffer.
                        byte[] myDataBuffer = myWebClient.DownloadData(myStringWebResource);
                        string dir = MainActivity.Instance.FilesDir + puzzleImageDir;
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                        File.WriteAllBytes(System.IO.Path.Combine(dir, filename), myDataBuffer);
                    }
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("SaveUrlToFile Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Builds the record first, outside the lock. One lock then covers writing the record,
        /// adding it to the shared SavedPuzzles list and rewriting the list file, so the list file
        /// always includes the new entry.
        /// </summary>
        public async Task SavePuzzle(Puzzle puzzle)
        {
            try
            {
                SavedPuzzle sp = await SavedPuzzle.CreateSavedPuzzle(puzzle);
                await Task.Run(() =>
                         {    
                             lock (lockObject)
                             {
                                serializer.Serialize(sp, MainActivity.Instance.FilesDir + savedPuzzlePrefix + puzzle.PuzzleId.ToString() + ".bin");
                                PuzzleDatabase.Instance.SavedPuzzles.Add(sp);
                                serializer.Serialize(PuzzleDatabase.Instance.SavedPuzzles, MainActivity.Instance.FilesDir + savedPuzzlesListFile);
                             }
                         });
            }
            catch (Exception e)
            {
                Reporter.LogAction("SavePuzzle Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Rewrites only the per-puzzle file; the saved-puzzle list is left unchanged.
        /// </summary>
        public async Task UpdateSavedPuzzle(SavedPuzzle puzzle)
        {
            try
            {
                await Task.Run(() =>
                         {
                             lock (lockObject)
                                serializer.Serialize(puzzle, MainActivity.Instance.FilesDir + savedPuzzlePrefix + puzzle.PuzzleId.ToString() + ".bin");
                         });
            }
            catch (Exception e)
            {
                Reporter.LogAction("UpdateSavedPuzzle Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Deletes the record file, the image, the thumbnail and any atlas files, each only if it
        /// exists. The in-memory SavedPuzzles list and the list file are left as they are.
        /// </summary>
        public async Task DeleteSavedPuzzle(SavedPuzzle puzzle)
        {
            try
            {
                // Loaded before the record file is deleted, because the image and atlas paths come
                // from it.
                SavedPuzzle sp = await GetSavedPuzzle(puzzle.PuzzleId);

                if (File.Exists(MainActivity.Instance.FilesDir + savedPuzzlePrefix + puzzle.PuzzleId.ToString() + ".bin"))
                {
                    File.Delete(MainActivity.Instance.FilesDir + savedPuzzlePrefix + puzzle.PuzzleId.ToString() + ".bin");
                }

                if (File.Exists(sp.Url))
                {
                    File.Delete(sp.Url);
                }
                if (File.Exists(sp.ThumbnailUrl))
                {
                    File.Delete(sp.ThumbnailUrl);
                }

                if (sp.puzzleData != null)
                {
                    for (int i = 0; i < sp.puzzleData.TextureAtlasPaths.Count; i++)
                    {
                        if (File.Exists(sp.puzzleData.TextureAtlasPaths[i]))
                        {
                            File.Delete(sp.puzzleData.TextureAtlasPaths[i]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Reporter.LogAction("DeleteSavedPuzzle Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Yields null when no record exists for the id.
        /// </summary>
        public async Task<SavedPuzzle> GetSavedPuzzle(int puzzleId)
        {
            try
            {
                return await Task.Run(() =>
                {
                    if (File.Exists(MainActivity.Instance.FilesDir + savedPuzzlePrefix + puzzleId.ToString() + ".bin"))
                    {
                        return DeserializeFile<SavedPuzzle>(MainActivity.Instance.FilesDir + savedPuzzlePrefix + puzzleId.ToString() + ".bin");
                    }
                    else
                    {
                        return null;
                    }
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("GetSavedPuzzle Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Writes to the unfinished-atlas directory as "{puzzleId}_{textureId}" with no extension.
        /// For example, puzzle 7, texture 2 gives ".../savedPuzzles/Unfinished/7_2".
        /// FileMode.Create overwrites any earlier atlas, and PNG ignores the quality value.
        /// </summary>
        public async Task SaveAtlas(Bitmap bitmap, int puzzleId, int textureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    string path = MainActivity.Instance.FilesDir + atlasImageDir + "/" + puzzleId.ToString() + "_" + textureId.ToString();
                    if (!Directory.Exists(MainActivity.Instance.FilesDir + atlasImageDir + "/"))
                    {
                        Directory.CreateDirectory(MainActivity.Instance.FilesDir + atlasImageDir);
                    }
                    using (var stream = new FileStream(path, FileMode.Create))
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    }
                });
            }
            catch (Exception e)
            {
                Reporter.LogAction("SaveAtlas Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Acts as a cache: the download happens only if the file is absent, and the full path is
        /// returned in both cases. For example, id 4 maps to "jsbac4.bin".
        /// </summary>
        public async Task<string> SaveBackground(string url, int id)
        {
            try
            {
                string filename = backgroundPrefix + id.ToString() + ".bin";
                if (!File.Exists(MainActivity.Instance.FilesDir + puzzleImageDir + "/" + filename))
                {
                    await SaveUrlToFile(url, filename);
                }
                return MainActivity.Instance.FilesDir + puzzleImageDir + "/" + filename;
            }
            catch (Exception e)
            {
                Reporter.LogAction("SaveBackground Failed: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Must build the same path as SaveAtlas so saved atlases can be found again.
        /// </summary>
        public string GetAtlasPath(int puzzleId, int textureId)
        {
            return MainActivity.Instance.FilesDir + atlasImageDir + "/" + puzzleId.ToString() + "_" + textureId.ToString();
        }

        /// <summary>
        /// Path.Combine returns the argument unchanged when it is already an absolute path.
        /// </summary>
        public string GetImageUrl(string url)
        {
            return System.IO.Path.Combine(MainActivity.Instance.FilesDir + puzzleImageDir, url);
        }

        /// <summary>
        /// The lock keeps reads from overlapping serializer writes. The cast throws if the file
        /// holds a different type.
        /// </summary>
        private T DeserializeFile<T>(string filePath)
        {
            lock (lockObject)
                return (T)serializer.Deserialize(filePath);
        }
    }
}
