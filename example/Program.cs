using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.Wave;
using UnityEngine;

/// <summary>
/// The engine's part and no more: hands the WAV file named on the command line to the microphone,
/// builds the scene, runs its frames at a fixed step until the sound has ended and prints what the
/// scripts produced every 0.1 s of engine time, then ends the scene.
/// </summary>
public static class Program
{
    private const float Step = 0.02f;
    private const string Usage = "usage: dotnet run --project example -- sound.wav";

    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        AudioClip heard;
        try
        {
            heard = Read(args[0]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"cannot read {args[0]}: {e.Message}\n{Usage}");
            return 2;
        }

        Scene scene = new Scene(heard);
        for (int frame = 1; frame <= heard.length / Step; frame++)
        {
            EngineLoop.Step(Step);
            if (frame == 1)
            {
                WebCamTexture feed = scene.image.texture as WebCamTexture;
                Console.WriteLine($"webcam: on the image {feed != null}, on its material {feed != null && scene.image.material.mainTexture == feed}, playing {feed != null && feed.isPlaying}");
            }
            if (frame % 5 == 0)
            {
                List<float> amounts = scene.mic.GetComponent<customSpectrumMeter>().amounts;
                IEnumerable<float> heights = Enumerable.Range(1, 7).Select(k => scene.Part("sphereHaut" + k).transform.position.y);
                AudioSource player = scene.player.audioSource;
                Console.WriteLine($"{Time.time:F1}s volume {scene.mic.GetComponent<GetMicVolume>().lastDetectedVolume:F1}"
                    + $" amounts {string.Join(" ", amounts.Select(a => a.ToString("F2")))} upper {string.Join(" ", heights.Select(h => h.ToString("F1")))}"
                    + $" clip {(player.isPlaying ? player.clip.name : "-")} needle {scene.NeedleAngle:F0} lamp {(scene.LampLit ? "on" : "off")}");
            }
        }
        // The scene ends with the sound, as when the player quits.
        WebCamTexture shown = scene.image.texture as WebCamTexture;
        EngineLoop.Reset();
        Console.WriteLine($"after the scene: webcam playing {shown != null && shown.isPlaying}, microphone recording {Microphone.recording}");
        return 0;
    }

    // The whole file as one clip, its channels interleaved.
    private static AudioClip Read(string path)
    {
        using WaveFileReader reader = new WaveFileReader(path);
        int channels = reader.WaveFormat.Channels;
        float[] data = new float[reader.SampleCount * channels];
        ISampleProvider samples = reader.ToSampleProvider();
        int read = 0, n;
        while (read < data.Length && (n = samples.Read(data.AsSpan(read))) > 0)
        {
            read += n;
        }
        AudioClip clip = AudioClip.Create(path, read / channels, channels, reader.WaveFormat.SampleRate, false);
        clip.SetData(data, 0);
        return clip;
    }
}
