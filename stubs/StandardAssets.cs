// Stand-in for the engine's Standard Assets camera scripts (UnityStandardAssets): a target-follower base and a smooth follow camera.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    /// <summary>Base of camera rigs that follow a target: FollowTarget runs each LateUpdate while there is a target.</summary>
    public abstract class AbstractTargetFollower : MonoBehaviour
    {
        [SerializeField] protected Transform m_Target;

        protected virtual void Start() { }

        protected virtual void LateUpdate()
        {
            if (m_Target != null) FollowTarget(Time.deltaTime);
        }

        protected abstract void FollowTarget(float deltaTime);
    }
}

namespace UnityStandardAssets.Utility
{
    /// <summary>
    /// Each LateUpdate places its object distance behind and height above the target (behind along the
    /// target's heading), easing the heading and height, and looks at the target.
    /// </summary>
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        [SerializeField] private float distance = 10f;
        [SerializeField] private float height = 5f;
        [SerializeField] private float rotationDamping = 3f;
        [SerializeField] private float heightDamping = 2f;

        public void SetDistance(float d) { distance = d; }
        public void SetHeight(float h) { height = h; }

        private void LateUpdate()
        {
            if (target == null) return;
            float yaw = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * Time.deltaTime);
            float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);

            Vector3 p = target.position - Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * distance;
            transform.position = new Vector3(p.x, y, p.z);
            transform.rotation = Quaternion.LookRotation(target.position - transform.position);
        }
    }
}
