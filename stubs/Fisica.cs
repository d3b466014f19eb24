// Stand-in for Unity, written for this project: box colliders, rigidbodies and the CharacterController, plainly.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    // Every collider is an axis-aligned box in world space.
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract Vector3 Centre { get; }
        internal abstract Vector3 Extents { get; }
        internal Vector3 min => Centre - Extents;
        internal Vector3 max => Centre + Extents;

        internal bool Overlaps(Collider o) =>
            min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
        internal override Vector3 Centre => transform.position + Vector3.Scale(transform.lossyScale, center);
        internal override Vector3 Extents
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, size) / 2;
                return new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) =>
            velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.deltaTime / mass);

        internal override void Tick()
        {
            // In this stub the body moves only by its velocity, with no gravity and no collisions;
            // in Unity gravity is on by default and colliders stop the body.
            if (!isKinematic && gameObject.activeInHierarchy) transform.position += velocity * Time.deltaTime;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = new Vector3(0, 1, 0);
        public float height = 2, radius = 0.3f, stepOffset = 0.3f;
        public bool isGrounded { get; private set; }
        internal override Vector3 Centre => transform.position + center;
        internal override Vector3 Extents => new Vector3(radius, height / 2, radius);

        // Vertical first: a solid collider under his centre holds him up on its top. Then sideways: one at his side
        // (above his step) stops the horizontal move. Each contact is sent as OnControllerColliderHit.
        public void Move(Vector3 motion)
        {
            float bottom = min.y;
            var solids = Engine.Colliders().Where(c => !c.isTrigger && c.gameObject != gameObject).ToList();
            transform.position += new Vector3(0, motion.y, 0);
            var ground = solids.Where(c => c.min.x <= Centre.x && Centre.x <= c.max.x && c.min.z <= Centre.z && Centre.z <= c.max.z
                && c.max.y >= min.y && c.min.y < bottom + height).OrderBy(c => c.max.y).LastOrDefault();
            isGrounded = ground != null;
            if (isGrounded)
            {
                transform.position += new Vector3(0, ground.max.y - min.y, 0);
                Hit(ground, motion.normalized);
            }
            var side = new Vector3(motion.x, 0, motion.z);
            transform.position += side;
            var wall = solids.FirstOrDefault(c => c.max.y > min.y + stepOffset && Overlaps(c));
            if (wall != null)
            {
                // A wall cancels the whole sideways step in this stub, while Unity's
                // CharacterController slides along it.
                transform.position -= side;
                Hit(wall, side.normalized);
            }
        }

        void Hit(Collider c, Vector3 direction) =>
            gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c, moveDirection = direction });
    }
}
