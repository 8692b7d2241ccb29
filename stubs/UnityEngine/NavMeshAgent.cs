// Stand-in for Unity 4's UnityEngine.NavMeshAgent: moves its object straight toward the destination at its speed.
namespace UnityEngine
{
    /// <summary>
    /// Moves straight at full speed with no path search. Acceleration is never used, Stop ignores
    /// stopUpdates, and SetDestination always returns true, where Unity's can fail.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;
        bool m_Stopped;

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void Stop() { Stop(false); }

        public void Stop(bool stopUpdates)
        {
            m_Stopped = true;
            velocity = Vector3.zero;
        }

        public void Resume() { m_Stopped = false; }

        void Update()
        {
            velocity = Vector3.zero;
            if (!m_HasPath || m_Stopped || !updatePosition) return;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1E-04f) return;
            float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            Vector3 dir = to / dist;
            transform.position = pos + dir * step;
            if (Time.deltaTime > 0f) velocity = dir * (step / Time.deltaTime);
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1E-06f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
