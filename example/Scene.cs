using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene, built as the engine would load it, with the public fields set as an inspector would
/// set them: the microphone's object carries the meters and the visuals, the dial meters the
/// microphone's AudioSource and a RawImage shows the webcam.
/// </summary>
public class Scene
{
    public GameObject mic;
    public peakSoundPlay player;
    public vintageDial dial;
    public RawImage image;

    public Scene(AudioClip heard)
    {
        EngineLoop.Reset();
        Microphone.heard = heard;

        mic = new GameObject("mic");
        AudioSource micSource = mic.AddComponent<AudioSource>();
        mic.AddComponent<GetMicVolume>();
        mic.AddComponent<customSpectrumMeter>();
        mic.AddComponent<visualizeSpectrum>().col = new GameObject("col");
        lignesSpheres wave = mic.AddComponent<lignesSpheres>();
        foreach (FieldInfo field in typeof(lignesSpheres).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                GameObject part = new GameObject(field.Name);
                if (field.Name.StartsWith("sphere"))
                {
                    part.tag = "sphere";
                }
                else
                {
                    part.AddComponent<LineRenderer>();
                }
                field.SetValue(wave, part);
            }
        }
        player = mic.AddComponent<peakSoundPlay>();
        player.audioSource = new GameObject("player").AddComponent<AudioSource>();
        player.lowFreqClip = Placeholder("low");
        player.midFreqClip = Placeholder("mid");
        player.highFreqClip = Placeholder("high");
        player.minPeakLevel = 10;

        dial = new GameObject("dial").AddComponent<vintageDial>();
        dial.audioSource = micSource;
        dial.needle = new GameObject("needle");
        dial.peakLed = new GameObject("peakLed");
        dial.peakLed.AddComponent<Renderer>();
        dial.materialLedOff = new Material();
        dial.materialLedOn = new Material();

        image = new GameObject("image").AddComponent<RawImage>();
        image.gameObject.AddComponent<WebcamRawImage>().rawimage = image;
    }

    // A blank half-second clip in place of the missing sound art.
    private static AudioClip Placeholder(string name) => AudioClip.Create(name, 22050, 1, 44100, false);

    // The object on a public GameObject field of lignesSpheres, such as "sphereHaut1".
    public GameObject Part(string field) =>
        (GameObject)typeof(lignesSpheres).GetField(field).GetValue(mic.GetComponent<lignesSpheres>());

    // The needle's angle, -180..180.
    public float NeedleAngle => (dial.needle.transform.eulerAngles.z + 180) % 360 - 180;

    public bool LampLit => dial.peakLed.GetComponent<Renderer>().material == dial.materialLedOn;
}
