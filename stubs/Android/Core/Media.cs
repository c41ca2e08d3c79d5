// Stand-in for Android.Media (Mono.Android): players keep their state and open the asset; no sound is played
// (the speaker is the device's), the device prints what would be heard.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Android.App;

namespace Android.Media
{
    public enum Stream
    {
        Music = 3,
        Notification = 5
    }

    public enum RingtoneType
    {
        Notification = 2
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/notification_sound");
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        string source;
        int offset;
        readonly Stopwatch clock = new Stopwatch();

        public event EventHandler<ErrorEventArgs> Error;

        public bool Looping { get; set; }
        public bool IsPlaying => clock.IsRunning;
        public int CurrentPosition => offset + (int)clock.ElapsedMilliseconds;

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length)
        {
            if (!File.Exists(fd.Path))
            {
                throw new IOException("setDataSource failed: " + fd.Path);
            }
            source = Path.GetFileName(fd.Path);
        }

        public void SetAudioStreamType(Stream streamtype)
        {
        }

        public void Prepare()
        {
            if (source == null)
            {
                throw new InvalidOperationException("prepare called in state Idle");
            }
        }

        public void SeekTo(int msec)
        {
            offset = msec;
            // Stopwatch.Reset also stops the clock, so seeking while playing leaves IsPlaying
            // false; Android's seekTo keeps playback running.
            clock.Reset();
        }

        public void Start()
        {
            clock.Start();
            DeviceHost.Print("music playing: " + source);
        }

        public void Stop()
        {
            // A later Start resumes from this kept position without Prepare here; Android needs
            // prepare again after stop.
            offset = CurrentPosition;
            clock.Reset();
            DeviceHost.Print("music stopped at " + offset + " ms");
        }

        public void Reset()
        {
            source = null;
        }

        public void Release()
        {
        }

        public class ErrorEventArgs : EventArgs
        {
        }
    }

    public class SoundPool : Java.Lang.Object
    {
        readonly List<string> loaded = new List<string>();

        public SoundPool(int maxStreams, Stream streamType, int srcQuality)
        {
        }

        public int Load(Java.IO.FileDescriptor fd, long offset, long length, int priority)
        {
            loaded.Add(Path.GetFileName(fd.Path));
            return loaded.Count;
        }

        public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            if (soundID < 1 || soundID > loaded.Count)
            {
                return 0;
            }
            DeviceHost.Print("sound: " + loaded[soundID - 1]);
            return soundID;
        }
    }
}
