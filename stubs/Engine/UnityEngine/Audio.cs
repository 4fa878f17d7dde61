// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener; Unity engine, not available
// here): silent. A clip has a name and a length; a source "plays" it for that long in real time
// (audio is not scaled by Time.timeScale), looping if asked.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int _samples, _frequency = 44100;

        public float length { get { return _frequency <= 0 ? 0f : (float)_samples / _frequency; } }

        // Unity's constructor of clips made in code: lengthSamples at frequency give the length.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip._samples = lengthSamples;
            clip._frequency = frequency;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool _playing;
        float _lastReal;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public float time;

        public bool isPlaying { get { return _playing && clip != null; } }

        public void Play()
        {
            time = 0f;
            _playing = clip != null;
            _lastReal = Time.realtimeSinceStartup;
        }
        public void Stop() { _playing = false; time = 0f; }

        // a source that is switched off stops, as in Unity
        internal override void OnEnabledChanged(bool value) { if (!value) Stop(); }

        internal override void EngineUpdate(float deltaTime)
        {
            float now = Time.realtimeSinceStartup;
            if (isPlaying)
            {
                time += (now - _lastReal) * Mathf.Abs(pitch);
                if (time >= clip.length)
                {
                    if (loop && clip.length > 0f) time = Mathf.Repeat(time, clip.length);
                    else Stop();
                }
            }
            _lastReal = now;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
