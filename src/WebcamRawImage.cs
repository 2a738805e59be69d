using UnityEngine;
using UnityEngine.UI;

public class WebcamRawImage : MonoBehaviour
{
    public RawImage rawimage;
    private WebCamTexture wct;

    // Start is called before the first frame update
    void Start()
    {
        // Default constructor uses the default camera device.
        wct = new WebCamTexture();
        rawimage.texture = wct;
        // Set on the material too, so shaders reading mainTexture also show the feed.
        rawimage.material.mainTexture = wct;
        wct.Play();
    }

    // The feed is stopped with the object, so the camera device is released.
    void OnDestroy()
    {
        if (wct != null) wct.Stop();
    }
}
