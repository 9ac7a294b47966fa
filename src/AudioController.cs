using UnityEngine;

/// <summary>
/// A Singleton Class that controls all audio related stuffs.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioController : MonoBehaviour {
    /// <summary>
    /// The singleton reference
    /// </summary>
    private static AudioController _ins;
    public static AudioController Ins {
        get {
            // Lazy lookup covers access before this object's Awake has run; it yields null when no
            // AudioController exists in the scene.
            if (_ins == null) _ins = FindObjectOfType<AudioController>();
            return _ins;
        }
    }
    // Audio Section
    private AudioSource _bgAudioSource;
    private AudioSource _effectAudioSource;
    
    #region Monobehaviour
    private void Awake() {
        _ins = this;
        // Needs at least two AudioSource components on this object: the first plays background
        // music, the second plays effects. RequireComponent guarantees only one.
        var audios = GetComponents<AudioSource>();
        _bgAudioSource = audios[0];
        _effectAudioSource = audios[1];
    }
    #endregion
    
    #region Audio Related
    /// <summary>
    /// Plays an audio clip once in the effect audio source.
    /// </summary>
    /// <param name="audioClip">
    /// The audio clip to play.
    /// </param>
    public void PlayOneShot(AudioClip audioClip) {
        _effectAudioSource.PlayOneShot(audioClip);
    }
    
    /// <summary>
    /// Play the background music
    /// </summary>
    public void PlayBackgroundMusic() => _bgAudioSource.Play();
    
    /// <summary>
    /// Stops any playback of the effect audio source.
    /// </summary>
    public void StopAudioEffect() => _effectAudioSource.Stop();
    
    /// <summary>
    /// Stop the playing background music
    /// </summary>
    public void StopBackgroundMusic() => _bgAudioSource.Stop();
    #endregion
}
