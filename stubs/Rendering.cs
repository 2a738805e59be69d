// Stand-in for the Unity engine's rendering and UI types: no renderer runs here, so they only hold
// what the scripts set, for the host to read. The webcam is a device: WebCamTexture has no pixels.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];
        public float widthMultiplier = 1;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Texture { }

    public class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
        public Texture texture;
        public Material material = new Material();
    }
}
