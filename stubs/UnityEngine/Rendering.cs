// Stand-in for the Unity engine's rendering side (UnityEngine): nothing is drawn. Renderers keep their
// material colour (each renderer owns its material, copied with it), particle systems know whether they
// play, and the camera maps world points to screen pixels.
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        /// <summary>
        /// The box is centred on the transform's position with the lossy scale as its size, as if
        /// every mesh were a unit cube without rotation; Unity takes the bounds from the mesh
        /// itself.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float time = 0.2f;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        private float playedAt = float.NegativeInfinity;
        private bool emitting = true;
        private Color startColor = Color.white;

        /// <summary>
        /// The system counts as playing only for duration seconds after Play, whatever its emission
        /// or particles; in Unity, a looping system keeps playing until it is stopped.
        /// </summary>
        public bool isPlaying => Time.time - playedAt < duration;
        public void Play() => playedAt = Time.time;
        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) => this.system = system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 160f;
    }

    public class Camera : Behaviour
    {
        public float pixelsPerUnit = 100f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var offset = position - transform.position;
            return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }
}
