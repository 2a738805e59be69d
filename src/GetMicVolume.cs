using UnityEngine;

/// <summary>
/// Plays the default microphone through the AudioSource on this object and measures how loud it is.
/// </summary>
public class GetMicVolume : MonoBehaviour
{
    /// <summary>
    /// RMS of the latest 1024 output samples, times 100: silence reads 0.
    /// </summary>
    public float lastDetectedVolume;

    private float[] samples = new float[1024];
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = this.GetComponent<AudioSource>();
        // Records the default microphone into a looping clip of ten seconds, played as it fills.
        audioSource.clip = Microphone.Start(null, true, 10, 44100);
        audioSource.loop = true;
        audioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        audioSource.GetOutputData(samples, 0);
        float sum = 0;
        for (int i = 0; i < samples.Length; i++)
        {
            sum += samples[i] * samples[i];
        }
        lastDetectedVolume = Mathf.Sqrt(sum / samples.Length) * 100;
    }

    // The recording is ended with the object, so the microphone is released.
    void OnDestroy()
    {
        Microphone.End(null);
    }
}
