// A stand-in for the Unity engine: bodies that fall and land on solid boxes, and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;
        Vector3 force;

        // Changes the velocity by force / mass over the next step.
        public void AddForce(Vector3 added) {
            force += added;
        }

        internal void Step(float dt, List<BoxCollider> ground) {
            if (isKinematic) {
                force = Vector3.zero;
                return;
            }
            // Unlike Unity, a body here lands only on the top face of static solid boxes: nothing
            // stops it from the side, it never hits other bodies, it has no drag or friction and
            // it never rotates.
            velocity += (Physics.gravity + force * (1 / mass)) * dt;
            force = Vector3.zero;
            BoxCollider box = GetComponent<BoxCollider>();
            float bottom = box == null ? 0 : box.min.y;
            transform.position += velocity * dt;
            // Lands on top of a solid box it was above before the move.
            foreach (BoxCollider solid in ground) {
                if (box != null && box.Overlaps(solid) && bottom >= solid.max.y - 0.1f) {
                    transform.position += new Vector3(0, solid.max.y - box.min.y, 0);
                    velocity.y = 0;
                }
            }
        }
    }

    public class Collider : Component {
        public bool isTrigger;
        public bool enabled = true;
    }

    // Axis aligned: the object's rotation is not applied.
    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position + center - size * 0.5f;
        internal Vector3 max => transform.position + center + size * 0.5f;

        internal bool Overlaps(BoxCollider o) {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Step(float dt) {
            List<BoxCollider> boxes = Engine.Objects.SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled).ToList();
            List<BoxCollider> ground = boxes.Where(b => !b.isTrigger && b.GetComponent<Rigidbody>() == null).ToList();
            foreach (Rigidbody body in Engine.Objects.SelectMany(o => o.components.OfType<Rigidbody>()).ToList()) {
                body.Step(dt, ground);
            }

            // A trigger meets another collider when either has a Rigidbody.
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++) {
                for (int j = i + 1; j < boxes.Count; j++) {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null) && a.Overlaps(b)) {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in now) {
                Send(touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            }
            // Parting is told only while both are still in the scene and active.
            foreach ((BoxCollider a, BoxCollider b) in touching.Where(p => !now.Contains(p) && boxes.Contains(p.Item1) && boxes.Contains(p.Item2))) {
                Send("OnTriggerExit", a, b);
            }
            touching = now;
        }

        static void Send(string message, BoxCollider a, BoxCollider b) {
            foreach (MonoBehaviour script in a.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Engine.Send(script, message, b);
            }
            foreach (MonoBehaviour script in b.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Engine.Send(script, message, a);
            }
        }
    }
}
