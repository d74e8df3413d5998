// Stand-in for Unity's AudioSource, AudioClip and AudioType: playback position advances with frames, nothing is heard.
using System;

namespace UnityEngine
{
    /// <summary>Unity's numeric values for the members the game uses.</summary>
    public enum AudioType
    {
        UNKNOWN = 0,
        MPEG = 13,
        OGGVORBIS = 14,
        WAV = 20,
    }

    public sealed class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency;

        private AudioClip()
        {
        }

        /// <summary>Host factory: a silent clip of that many samples per channel.</summary>
        internal static AudioClip Create(string name, int lengthSamples, int channels, int frequency)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0)
                throw new ArgumentException("Invalid clip format.");
            // channels is checked but not kept, and Create is internal with no stream argument,
            // while Unity's AudioClip.Create is public, takes stream and reports channels through
            // the clip's channels property.
            return new AudioClip { name = name ?? "", m_Samples = lengthSamples, m_Frequency = frequency };
        }

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return m_Frequency == 0 ? 0f : (float)m_Samples / m_Frequency; }
        }

        /// <summary>Length in samples (per channel).</summary>
        public int samples
        {
            get { return m_Samples; }
        }

        /// <summary>Sample rate in Hz.</summary>
        public int frequency
        {
            get { return m_Frequency; }
        }

        /// <summary>The data is always there.</summary>
        public bool LoadAudioData()
        {
            return true;
        }
    }

    /// <summary>
    /// While playing, the position advances by Time.deltaTime each frame (after Update); at the
    /// clip's end it wraps when loop is set, else playback stops and the position goes back to 0.
    /// Disabling the component stops it; a disabled source does not play (as in Unity).
    /// </summary>
    public class AudioSource : Behaviour, EngineComponents.ITicking
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Loop;
        [NonSerialized]
        private double m_Time;
        [NonSerialized]
        private bool m_Playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (ReferenceEquals(m_Clip, value))
                    return;
                m_Clip = value;
                m_Playing = false;
                m_Time = 0;
            }
        }

        /// <summary>0..1.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get { return m_Playing && !m_destroyed; }
        }

        /// <summary>Playback position in samples (time × clip.frequency); ignored without a clip.</summary>
        public int timeSamples
        {
            get { return m_Clip && m_Clip.frequency > 0 ? Math.Min((int)(m_Time * m_Clip.frequency + 1e-6), m_Clip.samples) : 0; }
            set
            {
                if (m_Clip && m_Clip.frequency > 0)
                    m_Time = ClampToClip((double)Math.Max(0, Math.Min(value, m_Clip.samples)) / m_Clip.frequency);
            }
        }

        /// <summary>
        /// Plays from the current position (so after Pause it resumes); when already playing it
        /// starts again from the beginning.
        /// </summary>
        public void Play()
        {
            if (!m_Clip)
                return;
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Playing)
                m_Time = 0;
            if (m_Time >= m_Clip.length)
                m_Time = 0;
            m_Playing = true;
            EngineComponents.Add(this);
        }

        /// <summary>Stops advancing and keeps the position.</summary>
        public void Pause()
        {
            if (!m_Playing)
                return;
            m_Playing = false;
        }

        /// <summary>Stops and rewinds to 0.</summary>
        public void Stop()
        {
            m_Playing = false;
            m_Time = 0;
        }

        private void OnDisable()
        {
            Stop();
        }

        private double ClampToClip(double seconds)
        {
            if (!m_Clip)
                return 0;
            return Math.Max(0, Math.Min(seconds, m_Clip.length));
        }

        bool EngineComponents.ITicking.Tick(float dt)
        {
            if (m_destroyed || !m_Playing)
                return false;
            if (!m_Clip || !isActiveAndEnabled)
            {
                Stop();
                return false;
            }
            double length = m_Clip.length;
            m_Time += dt;
            if (m_Time < length)
                return true;
            if (m_Loop && length > 0)
            {
                m_Time %= length;
                return true;
            }
            Stop();
            return false;
        }
    }

    /// <summary>Reads samples, channels and rate from WAV, Ogg Vorbis or MP3 headers.</summary>
    internal static class AudioHeader
    {
        internal static bool TryRead(byte[] b, out int samples, out int channels, out int frequency)
        {
            samples = channels = frequency = 0;
            if (b == null || b.Length < 12)
                return false;
            if (Tag(b, 0, "RIFF") && Tag(b, 8, "WAVE"))
                return TryWav(b, out samples, out channels, out frequency);
            if (Tag(b, 0, "OggS"))
                return TryOgg(b, out samples, out channels, out frequency);
            return TryMp3(b, out samples, out channels, out frequency);
        }

        private static bool TryWav(byte[] b, out int samples, out int channels, out int frequency)
        {
            samples = channels = frequency = 0;
            int blockAlign = 0;
            int at = 12;
            while (at + 8 <= b.Length)
            {
                long size = (uint)Little32(b, at + 4);
                int body = at + 8;
                if (Tag(b, at, "fmt ") && body + 16 <= b.Length)
                {
                    channels = Little16(b, body + 2);
                    frequency = Little32(b, body + 4);
                    blockAlign = Little16(b, body + 12);
                    if (blockAlign == 0)
                        blockAlign = channels * Math.Max(1, Little16(b, body + 14) / 8);
                }
                else if (Tag(b, at, "data"))
                {
                    if (channels <= 0 || frequency <= 0 || blockAlign <= 0)
                        return false;
                    long available = Math.Min(size, b.Length - body);
                    samples = (int)(available / blockAlign);
                    return true;
                }
                at = (int)Math.Min(int.MaxValue, body + size + (size & 1));
            }
            return false;
        }

        private static bool TryOgg(byte[] b, out int samples, out int channels, out int frequency)
        {
            samples = channels = frequency = 0;
            // First page: 27-byte header, segment table, then the identification packet.
            if (b.Length < 28)
                return false;
            int segments = b[26];
            int packet = 27 + segments;
            if (packet + 16 > b.Length || b[packet] != 1 || !Tag(b, packet + 1, "vorbis"))
                return false;
            channels = b[packet + 11];
            frequency = Little32(b, packet + 12);
            for (int at = b.Length - 14; at >= 0; at--)
            {
                if (Tag(b, at, "OggS"))
                {
                    long granule = (uint)Little32(b, at + 6) | ((long)Little32(b, at + 10) << 32);
                    samples = (int)Math.Max(0, Math.Min(int.MaxValue, granule));
                    break;
                }
            }
            return channels > 0 && frequency > 0;
        }

        private static readonly int[,] s_Mp3Bitrates =
        {
            { 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },   // MPEG1 layer I
            { 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },     // MPEG1 layer II
            { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },       // MPEG1 layer III
            { 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },      // MPEG2/2.5 layer I
            { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 },           // MPEG2/2.5 layers II, III
        };

        private static readonly int[] s_Mp3Rates = { 44100, 48000, 32000 };

        /// <summary>Counts the MPEG audio frames (after an optional ID3v2 tag); needs two in a row.</summary>
        private static bool TryMp3(byte[] b, out int samples, out int channels, out int frequency)
        {
            samples = channels = frequency = 0;
            int at = 0;
            if (Tag(b, 0, "ID3") && b.Length >= 10)
                at = 10 + ((b[6] & 0x7F) << 21 | (b[7] & 0x7F) << 14 | (b[8] & 0x7F) << 7 | (b[9] & 0x7F));
            int frames = 0;
            long total = 0;
            while (at + 4 <= b.Length)
            {
                if (!Mp3Frame(b, at, out int frameLength, out int frameSamples, out int rate, out int frameChannels))
                {
                    if (frames == 0)
                    {
                        at++;
                        continue;
                    }
                    break;
                }
                if (frames == 0)
                {
                    frequency = rate;
                    channels = frameChannels;
                }
                frames++;
                total += frameSamples;
                at += frameLength;
            }
            samples = (int)Math.Min(int.MaxValue, total);
            return frames >= 2 || (frames == 1 && at == b.Length);
        }

        private static bool Mp3Frame(byte[] b, int at, out int length, out int frameSamples, out int rate, out int channels)
        {
            length = frameSamples = rate = channels = 0;
            if (b[at] != 0xFF || (b[at + 1] & 0xE0) != 0xE0)
                return false;
            int version = (b[at + 1] >> 3) & 3;   // 0: 2.5, 2: 2, 3: 1
            int layer = (b[at + 1] >> 1) & 3;     // 1: III, 2: II, 3: I
            int bitrateIndex = (b[at + 2] >> 4) & 15;
            int rateIndex = (b[at + 2] >> 2) & 3;
            int padding = (b[at + 2] >> 1) & 1;
            if (version == 1 || layer == 0 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3)
                return false;
            bool mpeg1 = version == 3;
            int table = mpeg1 ? 3 - layer : (layer == 3 ? 3 : 4);
            int bitrate = s_Mp3Bitrates[table, bitrateIndex] * 1000;
            rate = s_Mp3Rates[rateIndex] / (version == 3 ? 1 : version == 2 ? 2 : 4);
            channels = ((b[at + 3] >> 6) & 3) == 3 ? 1 : 2;
            if (layer == 3)
            {
                frameSamples = 384;
                length = (12 * bitrate / rate + padding) * 4;
            }
            else
            {
                frameSamples = layer == 1 && !mpeg1 ? 576 : 1152;
                length = frameSamples / 8 * bitrate / rate + padding;
            }
            return length > 4;
        }

        private static bool Tag(byte[] b, int at, string tag)
        {
            if (at < 0 || at + tag.Length > b.Length)
                return false;
            for (int i = 0; i < tag.Length; i++)
            {
                if (b[at + i] != tag[i])
                    return false;
            }
            return true;
        }

        private static int Little16(byte[] b, int at)
        {
            return b[at] | (b[at + 1] << 8);
        }

        private static int Little32(byte[] b, int at)
        {
            return b[at] | (b[at + 1] << 8) | (b[at + 2] << 16) | (b[at + 3] << 24);
        }
    }
}
