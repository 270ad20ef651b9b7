// Stand-in for the Unity engine: bodies, colliders and contacts. Engine moves the bodies each fixed
// step; nothing detects contacts: the host delivers them with GameObject.SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        private bool _sleeping;

        public bool IsSleeping()
        {
            return _sleeping;
        }

        /// <summary>
        /// A sleeping body is at rest and stays where it is until WakeUp.
        /// </summary>
        public void Sleep()
        {
            _sleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
            _sleeping = false;
        }

        /// <summary>
        /// One fixed step: gravity, then the move.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic || _sleeping)
            {
                return;
            }
            if (useGravity)
            {
                velocity += Physics.gravity * dt;
            }
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        /// <summary>
        /// The mesh's bounds where this collider stands.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position + sharedMesh.bounds.center, sharedMesh.bounds.size); }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    /// <summary>
    /// A contact, made by the host from the other object.
    /// </summary>
    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Every active collider whose object lies within radius of the path from origin,
        /// maxDistance along direction.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            Vector3 end = origin + direction * maxDistance;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject gameObject in Engine.Live())
            {
                if (gameObject.GetComponent<Collider>() == null)
                {
                    continue;
                }
                if (DistanceToPath(gameObject.transform.position, origin, end) <= radius)
                {
                    hits.Add(new RaycastHit { transform = gameObject.transform });
                }
            }
            return hits.ToArray();
        }

        private static float DistanceToPath(Vector3 point, Vector3 start, Vector3 end)
        {
            Vector3 path = end - start;
            float length = path.x * path.x + path.y * path.y + path.z * path.z;
            if (length == 0)
            {
                return Vector3.Distance(point, start);
            }
            Vector3 toPoint = point - start;
            float t = Mathf.Clamp01((toPoint.x * path.x + toPoint.y * path.y + toPoint.z * path.z) / length);
            return Vector3.Distance(point, start + path * t);
        }
    }
}
