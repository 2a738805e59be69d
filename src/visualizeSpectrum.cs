/*
 * Builds one bar from the col prefab per column count of customSpectrumMeter, then sets each bar's
 * height from that meter's amounts every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class visualizeSpectrum : MonoBehaviour
{
    public float spacing = 3f;

    public List<float> amounts;
    public GameObject col;
    public List<GameObject> meter;
   

    public float scaleMultiplier = 2.0f;



    // Start is called before the first frame update
    void Start()
    {
        int numColum = this.GetComponent<customSpectrumMeter>().numColums;
        for(int i = 0; i < numColum; i++)
        {
            // Bars start at x 3 and are spaced evenly: the default spacing of 3 gives x 3, 6, 9,
            // and so on.
            GameObject g = Instantiate(col, new Vector3(i * spacing + 3, 0, 0), Quaternion.identity);
            meter.Add(g);
        }
    }

    // Update is called once per frame
    void Update()
    {
        amounts = this.GetComponent<customSpectrumMeter>().amounts;

        // The loop follows amounts.Count, so meter needs at least as many bars as there are
        // amounts.
        for(int i = 0; i < amounts.Count; i++){
            meter[i].transform.localScale = new Vector3(1, amounts[i] * scaleMultiplier, 1);
        }
    }
}
