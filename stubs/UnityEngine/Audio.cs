// Stand-in for the engine's sound: AudioClip, AudioSource, AudioListener (nothing is heard; playback runs in game time).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>A sound; its length is read from the Ogg Vorbis stream with NVorbis.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>The movie whose sound this is, if any.</summary>
        internal MovieTexture movie;

        internal static AudioClip FromOgg(byte[] ogg, string name, MovieTexture movie)
        {
            try
            {
                using var reader = new NVorbis.VorbisReader(new MemoryStream(ogg), true);
                return new AudioClip { name = name, length = (float)reader.TotalTime.TotalSeconds, movie = movie };
            }
            catch (Exception e) { Debug.LogError("AudioClip " + name + ": not an Ogg Vorbis stream (" + e.Message + ")"); return null; }
        }
    }

    /// <summary>Plays its clip in game time. A movie's clip follows its movie: it sounds while both the source and the movie play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        Playback clock;

        float Length => clip == null ? 0 : clip.movie != null ? float.PositiveInfinity : clip.length;
        public bool isPlaying => clip != null && clock.Running(Length, loop) && (clip.movie == null || clip.movie.isPlaying);
        /// <summary>Seconds into the clip; 0 when stopped or after the end.</summary>
        public float time => clip?.movie != null ? (clock.Running(Length, loop) ? clip.movie.time : 0) : clock.Position(Length, loop);
        /// <summary>From the start, or from where Pause left it.</summary>
        public void Play()
        {
            if (clip == null) return;
            clock.Play(Length, loop, true);
            Debug.Log("(host) " + name + " plays " + clip.name + (clip.movie == null ? " (" + clip.length.ToString("0.##") + " s)" : ""));
        }
        public void Pause() => clock.Pause(Length, loop);
        public void Stop() => clock.Stop();
    }

    public class AudioListener : Behaviour
    {
        /// <summary>The master volume (Host.Reset sets it back to 1).</summary>
        public static float volume = 1;
    }

    /// <summary>A play head in game time (a struct, so copies of a component get their own).</summary>
    internal struct Playback
    {
        bool running;
        float start, at;

        /// <summary>Where the play head is; reaching the end (unless looping) stops it and puts it back to 0.</summary>
        public float Position(float length, bool loop)
        {
            if (!running) return at;
            float elapsed = Time.time - start;
            if (loop && length > 0 && !float.IsInfinity(length)) return elapsed % length;
            if (elapsed < length || loop) return elapsed;
            running = false;
            return at = 0;
        }
        public bool Running(float length, bool loop) { Position(length, loop); return running; }
        /// <summary>Starts from the paused position; while already playing, restarts (restart) or goes on.</summary>
        public void Play(float length, bool loop, bool restart)
        {
            if (Running(length, loop)) { if (!restart) return; at = 0; }
            start = Time.time - at;
            running = true;
        }
        public void Pause(float length, bool loop) { at = Position(length, loop); running = false; }
        public void Stop() { running = false; at = 0; }
    }
}
