using UnityEngine;

/// <summary>
/// Plays AudioSheetData rows through WAudioPool. The scene music (MyDefine.BGM_AUDIO or the current
/// scene's music key) loops on the music source at music_volume; other sounds are one-shots on the
/// effect source at effect_volume. Both volumes are kept in PlayerPrefs, default 1.
/// </summary>
public class WAudioManager : WLogicManager
{
    private AudioSource _musicSource;
    private AudioSource _effectSource;
    private int _musicKey;

    public float music_volume
    {
        get { return PlayerPrefs.GetFloat(WPlayerPrefsKey.Music_volume.ToString(), 1f); }
        set
        {
            PlayerPrefs.SetFloat(WPlayerPrefsKey.Music_volume.ToString(), value);
            _musicSource.volume = value;
        }
    }

    public float effect_volume
    {
        get { return PlayerPrefs.GetFloat(WPlayerPrefsKey.Effect_volume.ToString(), 1f); }
        set
        {
            PlayerPrefs.SetFloat(WPlayerPrefsKey.Effect_volume.ToString(), value);
            _effectSource.volume = value;
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        GameObject go = new GameObject("WAudioManager");
        _musicSource = go.AddComponent<AudioSource>();
        _musicSource.loop = true;
        _musicSource.volume = music_volume;
        _effectSource = go.AddComponent<AudioSource>();
        _effectSource.volume = effect_volume;
    }

    public void Play(int audioKey)
    {
        AudioRowData row = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(audioKey);
        if (row == null)
        {
            return;
        }
        WEntry.instance.GetLogic<WAudioPool>().GetObjectNoSync(row.path, (shortPath, asset, args) =>
        {
            AudioClip clip = asset as AudioClip;
            if (IsMusic(audioKey))
            {
                _musicKey = audioKey;
                _musicSource.clip = clip;
                _musicSource.Play();
            }
            else if (clip != null)
            {
                _effectSource.PlayOneShot(clip);
            }
        });
    }

    /// <summary>
    /// Stops the music when it is audioKey; one-shot sounds end by themselves.
    /// </summary>
    public void Stop(int audioKey)
    {
        if (audioKey == _musicKey)
        {
            _musicSource.Stop();
            _musicKey = 0;
        }
    }

    private bool IsMusic(int audioKey)
    {
        if (audioKey == MyDefine.BGM_AUDIO)
        {
            return true;
        }
        WScene scene = WEntry.instance.GetManager<WSceneManager>().currentScene;
        return scene != null && scene.sceneLoader.sceneRowData.music == audioKey;
    }
}
