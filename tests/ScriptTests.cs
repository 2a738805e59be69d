/*
 * Tests the scripts by building a Scene on a made-up or file-read sound, stepping the engine loop
 * in frames of 0.02 s and then reading the components' public fields and the objects' positions.
 * Sound, Clip and Square build mono clips at Rate, and both Run overloads step the frames. Each
 * new Scene resets the static engine state through EngineLoop.Reset, so building one unloads the
 * one before it. For the same reason, tests must not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Wave;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    /// <summary>
    /// Microphone.Start hands back the heard clip at this rate, whatever rate the script asks for.
    /// </summary>
    private const int Rate = 44100;

    // A mono sound of parts (frequency in Hz, amplitude, seconds) one after the other.
    private static AudioClip Sound(params (float hz, float amplitude, float seconds)[] parts)
    {
        List<float> data = new List<float>();
        foreach ((float hz, float amplitude, float seconds) in parts)
        {
            // Each part adds (int)(seconds × Rate) samples, so 0.3 s gives 13230, and its phase
            // starts again at zero. A frequency or amplitude of 0 gives exact silence of that
            // length.
            for (int i = 0; i < (int)(seconds * Rate); i++)
            {
                data.Add(amplitude * MathF.Sin(2 * MathF.PI * hz * i / Rate));
            }
        }
        return Clip(data.ToArray());
    }

    private static AudioClip Clip(float[] data)
    {
        AudioClip clip = AudioClip.Create("heard", data.Length, 1, Rate, false);
        clip.SetData(data, 0);
        return clip;
    }

    // One second of a 440 Hz square wave: its odd harmonics raise every column from the fourth up,
    // each by another amount.
    private static AudioClip Square() =>
        Clip(Enumerable.Range(0, Rate).Select(i => 0.8f * MathF.Sign(MathF.Sin(2 * MathF.PI * 440 * i / Rate))).ToArray());

    private static void Run(float seconds)
    {
        // Rounding keeps float error from dropping a frame: 0.16f / 0.02 is just under 8 and
        // rounds to 8 frames.
        for (int i = 0; i < Math.Round(seconds / 0.02); i++)
        {
            EngineLoop.Step(0.02f);
        }
    }

    private static Scene Run(AudioClip heard, float seconds)
    {
        Scene scene = new Scene(heard);
        Run(seconds);
        return scene;
    }

    private static List<float> Amounts(Scene scene) => scene.mic.GetComponent<customSpectrumMeter>().amounts;

    private static void At(float x, float y, Vector3 position)
    {
        Assert.Equal(x, position.x);
        Assert.Equal(y, position.y);
        Assert.Equal(0, position.z);
    }

    [Fact]
    public void FifoBufferKeepsOrderAcrossTheWrapAndRefusesWhatDoesNotFit()
    {
        // Built with 4, the buffer holds 1, 2, 3 and gives back 1 and 2. It then takes 4 and 5 but
        // refuses a fourth held value with -1. Asked for 5, it hands back the 3 it has and leaves
        // zeros in the other slots.
        FIFOBuffer buffer = new FIFOBuffer(4);
        float[] got = { 9, 9, 9, 9, 9 };
        Assert.Equal(3, buffer.putValues(new float[] { 1, 2, 3 }, 3));
        Assert.Equal(2, buffer.getValues(ref got, 2));
        Assert.Equal(2, buffer.putValues(new float[] { 4, 5 }, 2));
        Assert.Equal(-1, buffer.putValues(new float[] { 6 }, 1));
        Assert.Equal(3, buffer.getValues(ref got, 5));
        Assert.Equal(new float[] { 3, 4, 5, 0, 0 }, got);
    }

    [Fact]
    public void MeterRaisesAColumnByPitchAndVolumeFollowsLoudness()
    {
        // A 0.8 sine has an RMS of about 0.566, so its volume reads about 56.6, well above 2.
        Scene low = Run(Sound((60, 0.8f, 1)), 0.5f);
        List<float> lowAmounts = Amounts(low).ToList();
        float loudVolume = low.mic.GetComponent<GetMicVolume>().lastDetectedVolume;
        Scene high = Run(Sound((5000, 0.8f, 1)), 0.5f);
        Assert.True(lowAmounts.IndexOf(lowAmounts.Max()) < Amounts(high).IndexOf(Amounts(high).Max()));
        Assert.InRange(Amounts(high).Max(), 0.5f, 1);
        Assert.True(loudVolume > 2);

        // The samples are exactly zero, so the volume, sqrt(0) × 100, and every column sum are
        // exactly 0.
        Scene silent = Run(Sound((0, 0, 1)), 0.5f);
        Assert.Equal(0, silent.mic.GetComponent<GetMicVolume>().lastDetectedVolume);
        Assert.All(Amounts(silent), amount => Assert.Equal(0, amount));
    }

    [Fact]
    public void BarsStandInARowScaledByTheAmounts()
    {
        Scene scene = Run(Square(), 0.5f);
        List<GameObject> bars = scene.mic.GetComponent<visualizeSpectrum>().meter;
        Assert.Equal(12, bars.Count);
        for (int i = 0; i < bars.Count; i++)
        {
            // Bar i stands at x = 3(i + 1), so 3 to 36, and its height is twice its column's
            // amount.
            At(3 * (i + 1), 0, bars[i].transform.position);
            Assert.Equal(Amounts(scene)[i] * 2, bars[i].transform.localScale.y);
        }
    }

    [Fact]
    public void WaveMirrorsTheAmountsAboveMinHeightAndJoinsItsSpheres()
    {
        Scene scene = Run(Square(), 0.5f);
        // Columns 2 to 8 drive the seven outer sphere pairs. The square wave puts some above 0.1
        // and some at or below it, so both sides of the threshold are checked.
        List<float> shown = Amounts(scene).GetRange(2, 7);
        Assert.Contains(shown, amount => amount > 0.1f);
        Assert.Contains(shown, amount => amount <= 0.1f);
        for (int k = 1; k <= 7; k++)
        {
            // An amount of 0.2 gives a height of 0.6, and 0.1 or less gives 0.
            float height = shown[k - 1] > 0.1f ? shown[k - 1] * 3 : 0;
            // The eight middle spheres sit at x = 0, 2, …, 14, and each outer pair sits at the odd
            // x between two of them.
            At(2 * (k - 1), 0, scene.Part("sphereMilieu" + k).transform.position);
            At(2 * k, 0, scene.Part("sphereMilieu" + (k + 1)).transform.position);
            At(2 * k - 1, height, scene.Part("sphereHaut" + k).transform.position);
            At(2 * k - 1, -height, scene.Part("sphereBas" + k).transform.position);
            foreach (string row in new[] { "Haut", "Bas" })
            {
                Vector3 outer = scene.Part("sphere" + row + k).transform.position;
                LineRenderer left = scene.Part("line" + row + (2 * k - 1)).GetComponent<LineRenderer>();
                LineRenderer right = scene.Part("line" + row + 2 * k).GetComponent<LineRenderer>();
                Assert.Equal(scene.Part("sphereMilieu" + k).transform.position, left.GetPosition(0));
                Assert.Equal(outer, left.GetPosition(1));
                Assert.Equal(scene.Part("sphereMilieu" + (k + 1)).transform.position, right.GetPosition(0));
                Assert.Equal(outer, right.GetPosition(1));
            }
        }
    }

    // The clips started over the whole sound: a play is a frame that began armed and ends playing.
    private static List<string> Plays(AudioClip heard)
    {
        Scene scene = new Scene(heard);
        List<string> plays = new List<string>();
        for (int i = 0; i < Math.Round(heard.length / 0.02); i++)
        {
            // Read before the step, so a play counts only a frame that started armed.
            bool armed = scene.player.enablePeakDetection;
            EngineLoop.Step(0.02f);
            if (armed && scene.player.audioSource.isPlaying)
            {
                plays.Add(scene.player.audioSource.clip.name);
            }
        }
        return plays;
    }

    [Fact]
    public void EachBurstAfterQuietPlaysTheClipOfItsLoudestColumnOnce()
    {
        Assert.Equal(new[] { "low", "mid", "high" }, Plays(Sound(
            (0, 0, 2.5f), (60, 0.8f, 0.3f), (0, 0, 2.5f), (440, 0.8f, 0.3f), (0, 0, 2.5f), (5000, 0.8f, 0.3f), (0, 0, 1))));
        // A sound above the quiet level for longer than maxMidSoundLength disarms before the peak.
        Assert.Empty(Plays(Sound((0, 0, 2.5f), (440, 0.1f, 0.7f), (440, 0.8f, 0.3f))));
    }

    [Fact]
    public void NeedleRisesPastPeakWithTheLampAndFallsBackInSilence()
    {
        // One second of silence, so the needle is at rest below −50 with the lamp off before the
        // 440 Hz tone begins.
        Scene scene = Run(Sound((0, 0, 1), (440, 0.5f, 1), (0, 0, 2)), 1);
        Assert.True(scene.NeedleAngle < -50);
        Assert.False(scene.LampLit);
        // From rest at -55 the needle rises at upSpeed: past peakAngle within 0.16 s.
        Run(0.16f);
        Assert.True(scene.NeedleAngle > scene.dial.peakAngle);
        // After a full second of tone the lamp is lit. After 1.5 s of the following silence, both
        // the needle and the lamp are back at rest.
        Run(0.84f);
        Assert.True(scene.LampLit);
        Run(1.5f);
        Assert.True(scene.NeedleAngle < -50);
        Assert.False(scene.LampLit);
    }

    [Fact]
    public void WebcamFeedIsOnTheImageAndItsMaterialAndTheDevicesStopWhenTheSceneEnds()
    {
        // One frame runs every Start, which starts the webcam feed and the microphone.
        Scene scene = Run(Sound((0, 0, 1)), 0.02f);
        WebCamTexture feed = Assert.IsType<WebCamTexture>(scene.image.texture);
        Assert.Same(feed, scene.image.material.mainTexture);
        Assert.True(feed.isPlaying);
        Assert.True(Microphone.recording);
        // Unloading the scene stops the feed and the recording; one unloaded before its first frame
        // has no feed to stop.
        new Scene(Sound((0, 0, 1)));
        // Building a new Scene called OnDestroy on this scene's behaviours.
        Assert.False(feed.isPlaying);
        Assert.False(Microphone.recording);
        new Scene(Sound((0, 0, 1)));
    }

    [Fact]
    public void ExampleRunsTheSceneOnAWavFileAndSaysHowToCallIt()
    {
        // With no argument, Main prints the usage and returns 2.
        Assert.Equal(2, Program.Main(new string[0]));
        string path = Path.Combine(Path.GetTempPath(), "audio-scene-test.wav");
        // Stereo at 22.05 kHz: 2.5 s of silence, then 0.3 s of a 440 Hz tone on both channels.
        using (WaveFileWriter writer = new WaveFileWriter(path, new WaveFormat(22050, 16, 2)))
        {
            // 2.8 × 22050 gives 61740 frames, with one sample written per channel; the first 55125
            // frames are silent.
            for (int i = 0; i < 2.8 * 22050; i++)
            {
                float sample = i < 2.5 * 22050 ? 0 : 0.8f * MathF.Sin(2 * MathF.PI * 440 * i / 22050);
                writer.WriteSample(sample);
                writer.WriteSample(sample);
            }
        }
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // Output is captured so the printed lines can be searched, then the console is restored.
        Console.SetOut(output);
        int status = Program.Main(new[] { path });
        Console.SetOut(console);
        Assert.Equal(0, status);
        Assert.Contains("webcam: on the image True, on its material True, playing True", output.ToString());
        // Main prints every fifth frame. At 2.6 s, 0.1 s into the tone, the mid clip is expected
        // to be playing.
        Assert.Contains(output.ToString().Split('\n'), line => line.StartsWith("2.6s") && line.Contains(" clip mid "));
    }
}
