using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one clip per sound burst: after at least lowVolumeLevelMinimumLength seconds of quiet, the
/// next volume peak picks a low, mid or high clip from the loudest spectrum column.
/// </summary>
public class peakSoundPlay : MonoBehaviour
{
    // Audio Clips
    public AudioClip lowFreqClip;
    public AudioClip midFreqClip;
    public AudioClip highFreqClip;

    // Actual Volume detected
    public float currentVolume;

    // Public Variables
    public float minPeakLevel;
    /// <summary>
    /// Volume at or below this counts as quiet between notes.
    /// </summary>
    public float lowVolumeMaxLevel = 2;
    public float lowVolumeLevelMinimumLength = 2;
    public bool enablePeakDetection;
    public float lowVolumeCounter;
    /// <summary>
    /// Seconds of sustained non-quiet sound after which peak detection is turned off, so a
    /// continuous sound cannot trigger a clip late.
    /// </summary>
    public float maxMidSoundLength = .5f;
    public float midVolumeCounter;

    // Audio source
    public AudioSource audioSource;

    //All freq levels
    public List<float> freqAmounts;
    // Variable storing which column is making the most sound
    public int currentFreqCol = 0;

    // Customisable values to indicate the range of columns that correspond to low/mid/high frequency sounds
    public int lowFreqMaxCol = 3;
    /// <summary>
    /// Columns 1..lowFreqMaxCol pick the low clip, up to midFreqMaxCol the mid clip, anything above
    /// the high clip; columns are 1-based as set by FindCurrentFreqCol.
    /// </summary>
    public int midFreqMaxCol = 7;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        freqAmounts = this.GetComponent<customSpectrumMeter>().amounts;
        currentVolume = this.GetComponent<GetMicVolume>().lastDetectedVolume;

        //Reset the colomn making the most sound
        currentFreqCol = 0;

        //If a large enough PEAK of sound is heard, and if the script is allowed to play a sound
        if (enablePeakDetection && currentVolume >= minPeakLevel)
        {
            Debug.Log("PEAK detected");

            //Finf the current frequency column
            FindCurrentFreqCol();

            //Selects which audio clip to play, based on the current frequency column
            if (currentFreqCol <= lowFreqMaxCol)
            {
                audioSource.clip = lowFreqClip;
            }
            else if (currentFreqCol <= midFreqMaxCol)
            {
                audioSource.clip = midFreqClip;
            }
            else
            {
                audioSource.clip = highFreqClip;
            }

            // Detection is disabled straight after playing, so one peak plays one clip until a new
            // quiet period re-arms it.
            audioSource.Play();
            lowVolumeCounter = 0;
            enablePeakDetection = false;
        }

        //Between audio notes
        if (currentVolume <= lowVolumeMaxLevel && !audioSource.isPlaying)
        {
            // Time while the clip is still playing is not counted as quiet, so the required
            // silence starts only once playback ends.
            midVolumeCounter = 0;
            lowVolumeCounter += Time.deltaTime;

            //If a long enough low volume period detected, allow the script to play a sound on the next high PEAK detected
            if (lowVolumeCounter >= lowVolumeLevelMinimumLength)
            {
                enablePeakDetection = true;
            }
        }
        else
        {
            // Any non-quiet frame restarts the silence timer, so the quiet period must be
            // unbroken.
            lowVolumeCounter = 0;
            midVolumeCounter += Time.deltaTime;

            //If constant sound and PEAK heard, too long
            if (midVolumeCounter > maxMidSoundLength)
            {
                enablePeakDetection = false;
            }
        }
    }

    //Function saving the column with the most sound
    public void FindCurrentFreqCol()
    {
        // Compares only the first twelve entries below, so amounts needs at least twelve; on ties
        // the last (highest) matching column wins because later checks overwrite.
        float highestFreq = Mathf.Max(freqAmounts.ToArray());
        currentFreqCol = 0;

        if (highestFreq == freqAmounts[0])
        {
            // Stored 1-based: amounts[0] becomes column 1.
            currentFreqCol = 1;
        }
        if (highestFreq == freqAmounts[1])
        {
            currentFreqCol = 2;
        }
        if (highestFreq == freqAmounts[2])
        {
            currentFreqCol = 3;
        }
        if (highestFreq == freqAmounts[3])
        {
            currentFreqCol = 4;
        }
        if (highestFreq == freqAmounts[4])
        {
            currentFreqCol = 5;
        }
        if (highestFreq == freqAmounts[5])
        {
            currentFreqCol = 6;
        }
        if (highestFreq == freqAmounts[6])
        {
            currentFreqCol = 7;
        }
        if (highestFreq == freqAmounts[7])
        {
            currentFreqCol = 8;
        }
        if (highestFreq == freqAmounts[8])
        {
            currentFreqCol = 9;
        }
        if (highestFreq == freqAmounts[9])
        {
            currentFreqCol = 10;
        }
        if (highestFreq == freqAmounts[10])
        {
            currentFreqCol = 11;
        }
        if (highestFreq == freqAmounts[11])
        {
            currentFreqCol = 12;
        }
    }
}
