/*
 * Singleton that plays a looping background track and three short sound effects. Both mute
 * switches are stored in PlayerPrefs under "music" and "audio", with 1 for on and 0 for off, and
 * default to on. Init must run before PlayAudio: it reads those settings, loads the effects into a
 * SoundPool and starts music if it is enabled. Music uses a MediaPlayer that is built fresh on
 * every start and released on stop or pause. OnPause saves the playback position in length, and
 * OnResume rebuilds the player and seeks back to it.
 */
using Android.Media;

namespace JigsawPuzzlesPro
{
  public class AudioManager
  {
    /// <summary>
    /// Both flags start muted until Init reads the saved settings.
    /// </summary>
    public bool audioMuted = true;
    public bool musicMuted = true;

    private MediaPlayer musicPlayer;
    private SoundPool soundPool;
    private int pickId;
    private int successId;
    private static AudioManager instance;
    private int length;
    private int gameCompletionId;

    public static AudioManager Instance
    {
      get
      {
        if (instance == null)
          instance = new AudioManager();
        return instance;
      }
    }

    public AudioManager()
    {
      // The public constructor also replaces the shared instance, so the last AudioManager created
      // is the one Instance returns.
      instance = this;
    }

    public void Init()
    {
      try
      {
        if (PlayerPrefs.GetInt("music", 1) != 1)
          musicMuted = true;
        else
          musicMuted = false;

        if (PlayerPrefs.GetInt("audio", 1) != 1)
          audioMuted = true;
        else
          audioMuted = false;

        // The pool allows a single stream, so at most one effect plays at a time.
        soundPool = new SoundPool(1, Android.Media.Stream.Music, 0);
        Android.Content.Res.AssetFileDescriptor afd = MainActivity.Instance.Assets.OpenFd("pick.mp3");
        pickId = soundPool.Load(afd.FileDescriptor, afd.StartOffset, afd.Length, 1);
        afd.Close();
        afd = MainActivity.Instance.Assets.OpenFd("success.mp3");
        successId = soundPool.Load(afd.FileDescriptor, afd.StartOffset, afd.Length, 1);
        afd.Close();
        afd = MainActivity.Instance.Assets.OpenFd("gameCompleted.mp3");
        gameCompletionId = soundPool.Load(afd.FileDescriptor, afd.StartOffset, afd.Length, 1);
        afd.Close();

        if (!musicMuted)
          StartMusic();
      }
      catch (System.Exception ex)
      {
        Reporter.LogAction("Error at AuMInit");
        Reporter.LogError(ex);
      }
    }

    private void CreateMusicPlayer()
    {
      try
      {
        musicPlayer = new MediaPlayer();
        musicPlayer.Error += MusicPlayer_Error;
        Android.Content.Res.AssetFileDescriptor file = MainActivity.Instance.Assets.OpenFd("gameMusic.mp3");
        musicPlayer.SetDataSource(file.FileDescriptor, file.StartOffset, file.Length);
        file.Close();
        musicPlayer.SetAudioStreamType(Android.Media.Stream.Music);
        musicPlayer.Looping = true;
        // Prepare runs synchronously, so callers can call Start as soon as this method returns.
        musicPlayer.Prepare();
      }
      catch (System.Exception ex)
      {
        Reporter.LogError(ex);
      }
    }

    private void MusicPlayer_Error(object sender, MediaPlayer.ErrorEventArgs e)
    {
    }

    private void ResumeMusic(int length)
    {
      try
      {
        // Nothing to do if music is already playing; otherwise a new player is needed, because
        // OnPause released the old one.
        if (musicPlayer != null && musicPlayer.IsPlaying)
          return;

        CreateMusicPlayer();

        if (musicPlayer == null)
          return;

        musicPlayer.SeekTo(length);
        musicPlayer.Start();
      }
      catch (System.Exception ex)
      {
        Reporter.LogError(ex);
      }
    }

    public void StartMusic()
    {
      try
      {
        if (musicPlayer != null && musicPlayer.IsPlaying)
          return;

        // musicMuted is cleared before the player is built, but the saved "music" setting is
        // written only after Start succeeds.
        musicMuted = false;

        CreateMusicPlayer();

        if (musicPlayer == null)
          return;

        musicPlayer.Start();
        PlayerPrefs.SetInt("music", 1);
      }
      catch (System.Exception ex)
      {
        System.Console.WriteLine("Could not play music: " + ex.Message);
      }
    }

    public void StopMusic()
    {
      try
      {
        // Setting the flag first means OnPause and OnResume leave music alone even when no player
        // exists.
        musicMuted = true;
        if (musicPlayer == null)
          return;

        musicPlayer.Stop();
        musicPlayer.Reset();
        musicPlayer.Release();
        musicPlayer = null;

        PlayerPrefs.SetInt("music", 0);
      }
      catch (System.Exception ex)
      {
        Reporter.LogError(ex);
      }
    }

    public void PlayAudio(string asset)
    {
      try
      {
        if (audioMuted)
          return;

        // Names must match these lower-case strings exactly; any other name plays nothing.
        switch (asset)
        {
          case "gamecompleted":
            soundPool.Play(gameCompletionId, 1f, 1f, 1, 0, 1f);
            break;
          case "pick":
            soundPool.Play(pickId, 1f, 1f, 1, 0, 1f);
            break;
          case "success":
            soundPool.Play(successId, 1f, 1f, 1, 0, 1f);
            break;
        }
      }
      catch (System.Exception ex)
      {
        System.Console.WriteLine("Could not play audio: " + ex.Message);
      }
    }

    public void MuteAudio()
    {
      audioMuted = true;
      PlayerPrefs.SetInt("audio", 0);
    }

    public void UnmuteAudio()
    {
      audioMuted = false;
      PlayerPrefs.SetInt("audio", 1);
    }

    public void OnPause()
    {
      try
      {
        if (!musicMuted && musicPlayer != null)
        {
          // CurrentPosition is in milliseconds, the unit SeekTo takes in ResumeMusic; pausing 42 s
          // into the track stores 42000.
          length = musicPlayer.CurrentPosition;
          musicPlayer.Stop();
          musicPlayer.Reset();
          musicPlayer.Release();
          musicPlayer = null;
        }
      }
      catch (System.Exception)
      {
      }
    }

    public void OnResume()
    {
      // The position stays 0 if OnPause never stored one, so the track restarts from the
      // beginning.
      if (!musicMuted)
        ResumeMusic(length);
    }
  }
}
