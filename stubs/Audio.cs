// Stand-in for the Unity engine's audio: a source plays its clip in engine time and hands out the
// samples and the spectrum at its play position. The microphone is a device: the host hands
// Microphone the sound that it hears.
using System;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        // data holds the samples of all channels interleaved.
        public bool SetData(float[] data, int offsetSamples)
        {
            int offset = offsetSamples * channels;
            Array.Copy(data, 0, this.data, offset, Math.Min(data.Length, this.data.Length - offset));
            return true;
        }
    }

    // The one window that the scripts ask for.
    public enum FFTWindow { BlackmanHarris }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private float playStart = float.NaN;

        public bool isPlaying => clip != null && !float.IsNaN(playStart) && (loop || Time.time - playStart < clip.length);

        public void Play() => playStart = Time.time;

        // The latest samples.Length samples of the channel up to the play position, zeros where
        // nothing plays; a mono clip gives the same on every channel.
        public void GetOutputData(float[] samples, int channel)
        {
            int end = clip == null || float.IsNaN(playStart) ? 0 : (int)((Time.time - playStart) * clip.frequency);
            for (int i = 0; i < samples.Length; i++)
            {
                int index = end - samples.Length + i;
                if (loop && index >= 0)
                {
                    index %= clip.samples;
                }
                samples[i] = index >= 0 && index < clip.samples ? clip.data[index * clip.channels + channel % clip.channels] : 0;
            }
        }

        // samples.Length amplitudes from 0 Hz to half the clip's rate: the single-sided spectrum of
        // the latest 2 × samples.Length samples under the window.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = 2 * samples.Length;
            float[] frame = new float[n];
            GetOutputData(frame, channel);
            double[] weights = Window.BlackmanHarris(n);
            Complex32[] bins = new Complex32[n];
            for (int i = 0; i < n; i++)
            {
                bins[i] = new Complex32(frame[i] * (float)weights[i], 0);
            }
            Fourier.Forward(bins, FourierOptions.Matlab);
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = 2 * bins[i].Magnitude / n;
            }
        }
    }

    // Device stand-in: the host sets heard to the sound that the microphone hears, and reads whether
    // it records.
    public static class Microphone
    {
        public static AudioClip heard;
        public static bool recording { get; private set; }

        // Hands back the sound heard, at its own length and rate.
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = true;
            return heard;
        }

        public static void End(string deviceName) => recording = false;
    }
}
