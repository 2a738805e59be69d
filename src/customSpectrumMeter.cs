using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups the spectrum of the AudioSource on this object into numColums columns, from low to high
/// frequency, each column wider than the one below it.
/// </summary>
public class customSpectrumMeter : MonoBehaviour
{
    public int numColums = 12;
    /// <summary>
    /// One amount per column: the sum of the spectrum in that column, 0 in silence.
    /// </summary>
    public List<float> amounts;

    // Spectrum size, a power of two.
    private float[] spectrum = new float[1024];
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = this.GetComponent<AudioSource>();
        // Zeros from the start, since other components' Update may read amounts before this one's.
        amounts = new List<float>(new float[numColums]);
    }

    // Update is called once per frame
    void Update()
    {
        audioSource.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);

        // Column edges grow with the cube of the column, so none is empty and they widen with
        // frequency; with 12 columns at 44.1 kHz, columns 1 to 3 hold the lows below about 350 Hz
        // and columns 8 and up the highs above about 4.4 kHz. Bin 0, the constant offset, is left out.
        int first = 1;
        for (int col = 0; col < numColums; col++)
        {
            int last = Mathf.Max(first + 1, (int)(spectrum.Length * Mathf.Pow((col + 1f) / numColums, 3)));
            float sum = 0;
            for (int i = first; i < last; i++)
            {
                sum += spectrum[i];
            }
            amounts[col] = sum;
            first = last;
        }
    }
}
