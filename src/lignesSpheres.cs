/*
 * Drives a mirrored zigzag of spheres and lines from spectrum values held by a customSpectrumMeter
 * on the same GameObject. Start sizes every active object tagged "sphere" and lays the eight
 * middle spheres along the x axis once. Each frame, Update lifts the seven top spheres and sinks
 * the seven bottom spheres by one shared amount per column, then calls Draw to join them to the
 * middle row. Spheres are moved before any line is drawn, so the lines end on this frame's
 * positions rather than the last one's.
 */
using System.Collections.Generic;
using UnityEngine;

public class lignesSpheres : MonoBehaviour
{
    /// <summary>
    /// Middle row: placed only in Start, at y 0 and x = 0, spacing, ..., 7 * spacing, and never
    /// moved afterwards.
    /// </summary>
    public GameObject sphereMilieu1;
    public GameObject sphereMilieu2;
    public GameObject sphereMilieu3;
    public GameObject sphereMilieu4;
    public GameObject sphereMilieu5;
    public GameObject sphereMilieu6;
    public GameObject sphereMilieu7;
    public GameObject sphereMilieu8;

    /// <summary>
    /// Top row: sphere k sits at x = (k - 1) * spacing + spacing / 2, halfway between middle
    /// spheres k and k + 1, and rises with the amount at index k + 1.
    /// </summary>
    public GameObject sphereHaut1;
    public GameObject sphereHaut2;
    public GameObject sphereHaut3;
    public GameObject sphereHaut4;
    public GameObject sphereHaut5;
    public GameObject sphereHaut6;
    public GameObject sphereHaut7;

    /// <summary>
    /// Bottom row: same x and same amount index as the top sphere of the same number, but with
    /// negative y.
    /// </summary>
    public GameObject sphereBas1;
    public GameObject sphereBas2;
    public GameObject sphereBas3;
    public GameObject sphereBas4;
    public GameObject sphereBas5;
    public GameObject sphereBas6;
    public GameObject sphereBas7;

    /// <summary>
    /// Each line object needs a LineRenderer with at least two positions, because Draw writes
    /// positions 0 and 1.
    /// </summary>
    public GameObject lineHaut1;
    public GameObject lineHaut2;
    public GameObject lineHaut3;
    public GameObject lineHaut4;
    public GameObject lineHaut5;
    public GameObject lineHaut6;
    public GameObject lineHaut7;
    public GameObject lineHaut8;
    public GameObject lineHaut9;
    public GameObject lineHaut10;
    public GameObject lineHaut11;
    public GameObject lineHaut12;
    public GameObject lineHaut13;
    public GameObject lineHaut14;

    public GameObject lineBas1;
    public GameObject lineBas2;
    public GameObject lineBas3;
    public GameObject lineBas4;
    public GameObject lineBas5;
    public GameObject lineBas6;
    public GameObject lineBas7;
    public GameObject lineBas8;
    public GameObject lineBas9;
    public GameObject lineBas10;
    public GameObject lineBas11;
    public GameObject lineBas12;
    public GameObject lineBas13;
    public GameObject lineBas14;


    /// <summary>
    /// Overwritten in every Update by the list held by customSpectrumMeter, so values entered in
    /// the Inspector do not last. Only indexes 2 to 8 are read.
    /// </summary>
    public List<float> freqAmounts;


    // Public Variables
    public float spheresScale = 1.8f;
    /// <summary>
    /// Read in Start for the middle row and in every Update for the outer rows. Changing it at
    /// runtime moves the top and bottom spheres, while the middle spheres stay where Start put
    /// them.
    /// </summary>
    public float spacing = 2.0f;
    /// <summary>
    /// Converts an amount to a height: an amount of 0.5 with the default 3 gives y 1.5 for the top
    /// sphere and -1.5 for the bottom one.
    /// </summary>
    public float heightMultiplier = 3.0f;
    /// <summary>
    /// Pushed to every LineRenderer on each Draw call, so edits take effect on the next frame.
    /// </summary>
    public float lineWidthMultiplier = 1;
    /// <summary>
    /// Amounts must be strictly greater than this to raise a sphere: with the default 0.1, an
    /// amount of 0.1 gives y 0 but 0.11 gives y 0.33.
    /// </summary>
    public float minHeight = .1f;

    // Start is called before the first frame update
    void Start()
    {
        //Scales spheres
        GameObject[] gs = GameObject.FindGameObjectsWithTag("sphere");
        // Runs only once, so changing spheresScale later, or tagging more spheres afterwards, has
        // no effect.
        foreach (GameObject g in gs)
        {
            g.transform.localScale = new Vector3(spheresScale, spheresScale, spheresScale);
        }


        //Places sphere milieu
        sphereMilieu1.transform.position = new Vector3(0 * spacing, 0, 0);
        // With the default spacing of 2, the middle spheres land at x 0, 2, 4, ..., 14.
        sphereMilieu2.transform.position = new Vector3(1 * spacing, 0, 0);
        sphereMilieu3.transform.position = new Vector3(2 * spacing, 0, 0);
        sphereMilieu4.transform.position = new Vector3(3 * spacing, 0, 0);
        sphereMilieu5.transform.position = new Vector3(4 * spacing, 0, 0);
        sphereMilieu6.transform.position = new Vector3(5 * spacing, 0, 0);
        sphereMilieu7.transform.position = new Vector3(6 * spacing, 0, 0);
        sphereMilieu8.transform.position = new Vector3(7 * spacing, 0, 0);

    }

    // Update is called once per frame
    void Update()
    {
        // Assigning the List shares the meter's list rather than copying it. The component must be
        // on this same GameObject, and its list must hold at least nine values, or the index 8
        // read below fails.
        freqAmounts = this.GetComponent<customSpectrumMeter>().amounts;

        //Bouge spheres Haut
        if (freqAmounts[2] > minHeight)
        {
            // With spacing 2, x = 1, which is midway between middle spheres 1 (x 0) and 2 (x 2).
            // Below the threshold the sphere drops to y 0 instead of keeping a small height.
            sphereHaut1.transform.position = new Vector3(0 * spacing + spacing / 2, freqAmounts[2] * heightMultiplier, 0);
        }
        else
        {
            sphereHaut1.transform.position = new Vector3(0 * spacing + spacing / 2, 0, 0);
        }


        if (freqAmounts[3] > minHeight)
        {
            sphereHaut2.transform.position = new Vector3(1 * spacing + spacing / 2, freqAmounts[3] * heightMultiplier, 0);
        }
        else
        {
            sphereHaut2.transform.position = new Vector3(1 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[4] > minHeight)
        {
            sphereHaut3.transform.position = new Vector3(2 * spacing + spacing / 2, freqAmounts[4] * heightMultiplier, 0);
        }
        else
        {
            sphereHaut3.transform.position = new Vector3(2 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[5] > minHeight)
        {
            sphereHaut4.transform.position = new Vector3(3 * spacing + spacing / 2, freqAmounts[5] * heightMultiplier, 0);
        }
        else
        {
            sphereHaut4.transform.position = new Vector3(3 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[6] > minHeight)
        {
            sphereHaut5.transform.position = new Vector3(4 * spacing + spacing / 2, freqAmounts[6] * heightMultiplier, 0);
        }
        else
        {
            sphereHaut5.transform.position = new Vector3(4 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[7] > minHeight)
        {
            sphereHaut6.transform.position = new Vector3(5 * spacing + spacing / 2, freqAmounts[7] * heightMultiplier, 0);
        }
        else
        {
            sphereHaut6.transform.position = new Vector3(5 * spacing + spacing / 2, 0, 0);
        }

        // The last top sphere reads index 8, the highest index this script uses.
        if (freqAmounts[8] > minHeight)
        {
            sphereHaut7.transform.position = new Vector3(6 * spacing + spacing / 2, freqAmounts[8] * heightMultiplier, 0);
        }
        else
        {
            sphereHaut7.transform.position = new Vector3(6 * spacing + spacing / 2, 0, 0);
        }

        //Bouge spheres Bas (- freqAmount)
        if (freqAmounts[2] > minHeight)
        {
            // Same test and index as sphereHaut1, with the multiplier negated, so each bottom
            // sphere mirrors the top sphere with the same number.
            sphereBas1.transform.position = new Vector3(0 * spacing + spacing / 2, freqAmounts[2] * -heightMultiplier, 0);
        }
        else
        {
            sphereBas1.transform.position = new Vector3(0 * spacing + spacing / 2, 0, 0);
        }


        if (freqAmounts[3] > minHeight)
        {
            sphereBas2.transform.position = new Vector3(1 * spacing + spacing / 2, freqAmounts[3] * -heightMultiplier, 0);
        }
        else
        {
            sphereBas2.transform.position = new Vector3(1 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[4] > minHeight)
        {
            sphereBas3.transform.position = new Vector3(2 * spacing + spacing / 2, freqAmounts[4] * -heightMultiplier, 0);
        }
        else
        {
            sphereBas3.transform.position = new Vector3(2 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[5] > minHeight)
        {
            sphereBas4.transform.position = new Vector3(3 * spacing + spacing / 2, freqAmounts[5] * -heightMultiplier, 0);
        }
        else
        {
            sphereBas4.transform.position = new Vector3(3 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[6] > minHeight)
        {
            sphereBas5.transform.position = new Vector3(4 * spacing + spacing / 2, freqAmounts[6] * -heightMultiplier, 0);
        }
        else
        {
            sphereBas5.transform.position = new Vector3(4 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[7] > minHeight)
        {
            sphereBas6.transform.position = new Vector3(5 * spacing + spacing / 2, freqAmounts[7] * -heightMultiplier, 0);
        }
        else
        {
            sphereBas6.transform.position = new Vector3(5 * spacing + spacing / 2, 0, 0);
        }

        if (freqAmounts[8] > minHeight)
        {
            sphereBas7.transform.position = new Vector3(6 * spacing + spacing / 2, freqAmounts[8] * -heightMultiplier, 0);
        }
        else
        {
            sphereBas7.transform.position = new Vector3(6 * spacing + spacing / 2, 0, 0);
        }


        //Places Lignes Hautes
        Draw(lineHaut1, sphereMilieu1, sphereHaut1);
        // Lines alternate between middle k to top k and middle k + 1 to top k. Each top sphere
        // therefore forms a peak between its two neighbouring middle spheres; for example,
        // lineHaut1 and lineHaut2 both end at sphereHaut1.
        Draw(lineHaut2, sphereMilieu2, sphereHaut1);
        Draw(lineHaut3, sphereMilieu2, sphereHaut2);
        Draw(lineHaut4, sphereMilieu3, sphereHaut2);
        Draw(lineHaut5, sphereMilieu3, sphereHaut3);
        Draw(lineHaut6, sphereMilieu4, sphereHaut3);
        Draw(lineHaut7, sphereMilieu4, sphereHaut4);
        Draw(lineHaut8, sphereMilieu5, sphereHaut4);
        Draw(lineHaut9, sphereMilieu5, sphereHaut5);
        Draw(lineHaut10, sphereMilieu6, sphereHaut5);
        Draw(lineHaut11, sphereMilieu6, sphereHaut6);
        Draw(lineHaut12, sphereMilieu7, sphereHaut6);
        Draw(lineHaut13, sphereMilieu7, sphereHaut7);
        // The last line joins middle sphere 8 to top sphere 7, closing the zigzag at the right
        // end.
        Draw(lineHaut14, sphereMilieu8, sphereHaut7);

        //Places Lignes Basses
        Draw(lineBas1, sphereMilieu1, sphereBas1);
        // The bottom lines use the same pairing as the top ones, producing a valley under each
        // bottom sphere.
        Draw(lineBas2, sphereMilieu2, sphereBas1);
        Draw(lineBas3, sphereMilieu2, sphereBas2);
        Draw(lineBas4, sphereMilieu3, sphereBas2);
        Draw(lineBas5, sphereMilieu3, sphereBas3);
        Draw(lineBas6, sphereMilieu4, sphereBas3);
        Draw(lineBas7, sphereMilieu4, sphereBas4);
        Draw(lineBas8, sphereMilieu5, sphereBas4);
        Draw(lineBas9, sphereMilieu5, sphereBas5);
        Draw(lineBas10, sphereMilieu6, sphereBas5);
        Draw(lineBas11, sphereMilieu6, sphereBas6);
        Draw(lineBas12, sphereMilieu7, sphereBas6);
        Draw(lineBas13, sphereMilieu7, sphereBas7);
        Draw(lineBas14, sphereMilieu8, sphereBas7);

    }

    /// <summary>
    /// Copies the current world positions of the two objects into the two ends of the LineRenderer
    /// on lineObj. Because it reads positions at call time, it must run after the spheres have been
    /// moved in Update.
    /// </summary>
    void Draw(GameObject lineObj, GameObject aObj, GameObject bObj)
    {
        LineRenderer lineRenderer = lineObj.GetComponent<LineRenderer>();
        lineRenderer.SetPosition(0, aObj.transform.position);
        lineRenderer.SetPosition(1, bObj.transform.position);
        // Rewritten on every call, so every line keeps the width currently set in
        // lineWidthMultiplier.
        lineRenderer.widthMultiplier = lineWidthMultiplier;
    }
}
