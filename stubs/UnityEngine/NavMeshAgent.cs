// A plain stand-in for the Unity engine: a navigation agent whose nav mesh is the ground plane y = 0.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 velocity;
        private Vector3 destination;
        private bool hasPath;

        /// <summary>
        /// The distance left while it has a path, else 0.
        /// </summary>
        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, destination) : 0.0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = new Vector3(target.x, 0.0f, target.z);
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        /// <summary>
        /// Moves straight toward the destination by speed times deltaTime, never past it, facing the
        /// way it moves.
        /// </summary>
        internal void Move(float deltaTime)
        {
            if (!hasPath || isStopped)
            {
                return;
            }
            Vector3 toDestination = destination - transform.position;
            Vector3 direction = toDestination.normalized;
            if (toDestination.magnitude <= speed * deltaTime)
            {
                transform.position = destination;
            }
            else
            {
                transform.position = transform.position + direction * (speed * deltaTime);
            }
            if (direction.magnitude > 0.0f)
            {
                transform.forward = direction;
                velocity = direction * speed;
            }
        }
    }
}
