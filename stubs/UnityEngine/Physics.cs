// A plain stand-in for the Unity engine: sphere colliders and ray casts, with no physics engine.
namespace UnityEngine
{
    /// <summary>
    /// A sphere at its transform's position plus center.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 center;
        public float radius = 0.5f;
        public bool isTrigger;

        internal Vector3 Centre
        {
            get { return transform.position + center; }
        }

        internal bool Overlaps(Collider other)
        {
            return Vector3.Distance(Centre, other.Centre) < radius + other.radius;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest non-trigger collider of an active object that the ray enters within
        /// maxDistance; a collider the ray starts inside is passed over.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool hit = false;
            foreach (Collider collider in Engine.Live<Collider>())
            {
                Vector3 offset = ray.origin - collider.Centre;
                float outside = Vector3.Dot(offset, offset) - collider.radius * collider.radius;
                if (collider.isTrigger || outside <= 0.0f)
                {
                    continue;
                }
                float along = Vector3.Dot(offset, ray.direction);
                float discriminant = along * along - outside;
                if (discriminant < 0.0f)
                {
                    continue;
                }
                float distance = -along - (float)System.Math.Sqrt(discriminant);
                if (distance >= 0.0f && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.transform = collider.transform;
                    hit = true;
                }
            }
            return hit;
        }
    }
}
