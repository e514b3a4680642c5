// Stand-in for the Unity engine (UnityEngine): AudioSource. There is no audio device: a source records what it is asked to play.
using System.Collections.Generic;

namespace UnityEngine;

public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public bool loop { get; set; }
    public bool mute { get; set; }
    public float volume { get; set; } = 1;

    // The stand-in's record: each clip asked to play, with the time it starts.
    public readonly List<(AudioClip clip, float time)> played = new();

    public void PlayDelayed(float delay) => played.Add((clip, Time.unscaledTime + delay));

    public void PlayOneShot(AudioClip clip) => played.Add((clip, Time.unscaledTime));
}
