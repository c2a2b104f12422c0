// Stand-in for the Unity engine's scene components that only hold state here, with no renderer and
// no sound device: Animator, AudioSource and AudioClip, Renderer, LineRenderer, MeshRenderer,
// MeshFilter, Mesh, Material, Camera and the UI Text.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animator.Play only records the state name here and runs no animation; Unity plays that
    /// state.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> parameters = new Dictionary<string, int>();

        public float speed = 1f;

        public string currentState { get; private set; }

        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;

        public bool GetBool(string name) => GetInteger(name) != 0;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public int GetInteger(string name) => parameters.TryGetValue(name, out int value) ? value : 0;

        public void Play(string stateName) => currentState = stateName;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        public bool isPlaying { get; private set; }

        public AudioClip lastOneShot { get; private set; }

        /// <summary>
        /// isPlaying turns true whenever a clip is set and never turns false, since no sound plays;
        /// in Unity it turns false when a clip that does not loop ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;

        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count) => System.Array.Resize(ref positions, count);

        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Camera : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
