// Stand-in for the Unity engine (not Unity's code): plain 2D physics with circle triggers, and the
// drawing, sound and text components, which keep their values and draw or play nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float angularVelocity;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            linearVelocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += (mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime) * Mathf.Rad2Deg;
    }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Moves the bodies; circles that begin to overlap both get OnTriggerEnter2D.</summary>
        internal static void Simulate(float step)
        {
            var live = Engine.objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var body in live.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.transform.position += (Vector3)(body.linearVelocity * step);
                body.transform.rotation *= Quaternion.Euler(0, 0, body.angularVelocity * step);
            }
            contacts.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
            var circles = live.SelectMany(o => o.components.OfType<CircleCollider2D>()).ToList();
            for (int i = 0; i < circles.Count; i++)
                for (int j = i + 1; j < circles.Count; j++)
                {
                    CircleCollider2D a = circles[i], b = circles[j];
                    var pair = (a, b);
                    if (((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude > a.radius + b.radius) contacts.Remove(pair);
                    else if (contacts.Add(pair))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (Engine.Live(behaviour)) Engine.Send(behaviour, "OnTriggerEnter2D", other);
        }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Holds a controller; without assets there is nothing to animate.</summary>
    public class Animator : Component
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetTrigger(string name) { }
    }

    public static class Resources
    {
        /// <summary>There are no assets here: always null.</summary>
        public static T Load<T>(string path) where T : Object => null;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    /// <summary>No sound device: nothing is played.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>No editor: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
