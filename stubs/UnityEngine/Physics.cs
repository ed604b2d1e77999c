// Unity stand-in: bodies, colliders and cameras. Physics is not simulated: a collider is a box from
// its position and scale; triggers are reported by Engine after each fixed step, contacts between
// bodies come from the player's commands or a test (Engine.Collide), and forces move nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
        public void AddTorque(float x, float y, float z) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World-space box: centre and size.
        internal virtual void Box(out Vector3 center, out Vector3 size)
        {
            center = transform.position;
            Vector3 s = transform.lossyScale;
            size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        internal bool Overlaps(Collider other)
        {
            Box(out Vector3 a, out Vector3 sa);
            other.Box(out Vector3 b, out Vector3 sb);
            return Math.Abs(a.x - b.x) * 2 <= sa.x + sb.x && Math.Abs(a.y - b.y) * 2 <= sa.y + sb.y
                && Math.Abs(a.z - b.z) * 2 <= sa.z + sb.z;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2;
        public float radius = 2;
        // How far below a top the controller may have sunk and still be put back on it.
        public float stepOffset = 4;
        bool grounded;

        public bool isGrounded { get { return grounded; } }

        internal override void Box(out Vector3 c, out Vector3 size)
        {
            c = transform.position + center;
            size = new Vector3(radius * 2, height, radius * 2);
        }

        // Moves by delta; a downward move stops on the top of a solid collider below (or one it has sunk
        // into by less than stepOffset) and grounds it.
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Box(out Vector3 c, out Vector3 size);
            float bottom = c.y - size.y / 2;
            Vector3 target = transform.position + motion;
            grounded = false;
            if (motion.y <= 0)
            {
                float newBottom = bottom + motion.y;
                float best = float.NegativeInfinity;
                foreach (var other in Engine.ActiveColliders())
                {
                    if (other == this || other.isTrigger || other.gameObject == gameObject) continue;
                    other.Box(out Vector3 oc, out Vector3 os);
                    float top = oc.y + os.y / 2;
                    if (Math.Abs(target.x + center.x - oc.x) * 2 > size.x + os.x) continue;
                    if (Math.Abs(target.z + center.z - oc.z) * 2 > size.z + os.z) continue;
                    if (top <= bottom + stepOffset && top >= newBottom - 0.01f && top > best) best = top;
                }
                if (best > float.NegativeInfinity)
                {
                    target.y += best - newBottom;
                    grounded = true;
                }
            }
            transform.position = target;
        }
    }

    public class Collision
    {
        readonly GameObject other;
        public Collision(GameObject other) { this.other = other; }
        public GameObject gameObject { get { return other; } }
        public Transform transform { get { return other.transform; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // The GUI camera maps screen pixels to world units around the screen's centre.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        }
    }
}
