// Stand-in for the Unity components the scripts use: camera, renderer, particles, colliders, text, animator, UI.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The enabled Camera on the object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // Only the first active object tagged MainCamera is checked, so a disabled camera
                // there gives null, where Unity would go on to another enabled tagged camera.
                Camera c = GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
                return c != null && c.enabled ? c : null;
            }
        }
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    public class Collider : Component
    {
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Image image => GetComponent<Image>();
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
