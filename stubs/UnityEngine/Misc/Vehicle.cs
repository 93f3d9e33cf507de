// Stand-in for the engine's rigid bodies and wheels (Rigidbody, WheelCollider, JointSpring) and the
// SphereCollider. No physics runs here: forces are kept, velocities stay as set, wheel poses follow
// their transform.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 centerOfMass;

        public void AddRelativeForce(float x, float y, float z) { }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public class WheelCollider : Collider
    {
        public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        public float suspensionDistance = 0.3f;
        public float forceAppPointDistance;
        public float radius = 0.5f;
        public float sprungMass;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    public class SphereCollider : Collider { }
}
