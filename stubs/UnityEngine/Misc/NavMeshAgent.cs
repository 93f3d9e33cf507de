// Stand-in for UnityEngine.AI's NavMeshAgent. There is no navigation mesh: once given a destination the
// agent walks its transform straight toward it at its speed each frame, turning to face where it heads,
// until it is within its stopping distance.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;

        public Vector3 destination
        {
            set { target = value; }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            return true;
        }

        public float remainingDistance
        {
            get { return target == null ? 0f : Vector3.Distance(transform.position, target.Value); }
        }

        internal override void EngineUpdate()
        {
            if (target == null)
                return;
            Vector3 position = transform.position;
            Vector3 toTarget = target.Value - position;
            if (toTarget.magnitude <= stoppingDistance)
                return;
            Vector3 heading = new Vector3(toTarget.x, 0f, toTarget.z);
            if (heading.sqrMagnitude > 1E-06f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(heading), angularSpeed * Time.deltaTime);
            transform.position = Vector3.MoveTowards(position, target.Value, speed * Time.deltaTime);
        }
    }
}
