// Stand-in for the maker's framework (Hive: SoundManager): music playlist and sound effects through AudioSources, printed as they play.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum PlayingOrder
    {
        RoundRobbin
    }

    private static SoundManager _instance;
    private AudioSource _music;
    private AudioSource _sfx;
    private readonly Dictionary<AudioClip, AudioSource> _single = new Dictionary<AudioClip, AudioSource>();
    private List<string> _playlist;
    private int _track;
    private AudioClip _printedClip;
    private int _printedFrame;

    public static SoundManager Instance => _instance != null ? _instance : (_instance = Game.InitSingleton<SoundManager>());

    public PlayingOrder PlaylistPlayingOrder { get; set; }

    public bool MuteMusic
    {
        get { return Music.mute; }
        set { Music.mute = value; }
    }

    public bool MuteSfx
    {
        get { return Sfx.mute; }
        set
        {
            Sfx.mute = value;
            foreach (var source in _single.Values)
                source.mute = value;
        }
    }

    public float BgmVolume
    {
        get { return Music.volume; }
        set { Music.volume = value; }
    }

    private AudioSource Music => _music != null ? _music : (_music = gameObject.AddComponent<AudioSource>());
    private AudioSource Sfx => _sfx != null ? _sfx : (_sfx = gameObject.AddComponent<AudioSource>());

    /// <summary>Plays first, then the playlist's tracks in order, round and round. The same list again keeps playing.</summary>
    public void PlayMusic(string first, string[] playlist)
    {
        var tracks = playlist.Prepend(first).ToList();
        if (_playlist != null && Music.isPlaying && _playlist.SequenceEqual(tracks))
            return;
        _playlist = tracks;
        _track = 0;
        PlayTrack();
    }

    private void PlayTrack()
    {
        var path = _playlist[_track];
        Music.clip = Resources.Load<AudioClip>(path);
        Music.Play();
        Debug.Log("Music: " + path + (Music.mute ? " (muted)" : ""));
    }

    private void Update()
    {
        // A track has ended: the next one (round robin).
        if (_playlist != null && Music.clip != null && !Music.isPlaying)
        {
            _track = (_track + 1) % _playlist.Count;
            PlayTrack();
        }
    }

    /// <summary>Plays a clip; with overlap false it restarts on its own source instead of adding a copy.</summary>
    public void PlaySfx(AudioClip clip, bool overlap = true)
    {
        if (clip == null || Sfx.mute)
            return;
        if (overlap)
        {
            Sfx.PlayOneShot(clip);
        }
        else
        {
            if (!_single.TryGetValue(clip, out var source))
                _single[clip] = source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
        }
        // One line per clip and frame, however many copies start in it.
        if (_printedClip != clip || _printedFrame != Time.frameCount)
            Debug.Log("Sfx: " + clip.name);
        _printedClip = clip;
        _printedFrame = Time.frameCount;
    }

    public void PlaySfx(string path, bool overlap = true)
    {
        PlaySfx(Resources.Load<AudioClip>(path), overlap);
    }
}
