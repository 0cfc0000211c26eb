using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class LookatTarget : AbstractTargetFollower
    {
        [SerializeField] private Vector2 m_RotationRange;
        [SerializeField] private float m_FollowSpeed = 1f;
        private Vector3 m_FollowAngles;
        private Vector3 m_FollowVelocity;
        private Quaternion m_OriginalRotation;


        protected override void Start()
        {
            base.Start();
            m_OriginalRotation = transform.localRotation;
        }


        /// <summary>
        /// Turns first around Y, then works out pitch in the turned frame, then smooths both
        /// angles.
        /// </summary>
        protected override void FollowTarget(float deltaTime)
        {
            // we override this function to compute the rotation we need to face the target
            // first reset the object's rotation
            transform.localRotation = m_OriginalRotation;

            // get our rotation and the targets rotation relative to the camera rig transform
            Vector3 localTarget = transform.InverseTransformPoint(m_Target.position);

            // work out the difference between the our relative rotation and the target's relative rotation
            // but only in the horizontal plane of the camera rig
            float yAngle = Mathf.Atan2(localTarget.x, localTarget.z)*Mathf.Rad2Deg;

            // Limits yaw to half the range either side; a 90 degree range allows -45 to 45.
            yAngle = Mathf.Clamp(yAngle, -m_RotationRange.y*.5f, m_RotationRange.y*.5f);

            // now apply this extra rotation to the rig transform
            transform.localRotation = m_OriginalRotation*Quaternion.Euler(0f, yAngle, 0f);

            // now we work out the angle required in the vertical plane
            // for this we must recalculate the local target position first
            localTarget = transform.InverseTransformPoint(m_Target.position);

            // then work out the difference in angles again, except this time in the vertical plane
            float xAngle = Mathf.Atan2(localTarget.y, localTarget.z)*Mathf.Rad2Deg;

            xAngle = Mathf.Clamp(xAngle, -m_RotationRange.x*.5f, m_RotationRange.x*.5f);

            // DeltaAngle picks the shortest way round, so going from 170 to -170 moves 20 degrees
            // instead of 340.
            var currentAngles = new Vector3(m_FollowAngles.x + Mathf.DeltaAngle(m_FollowAngles.x, xAngle), m_FollowAngles.y + Mathf.DeltaAngle(m_FollowAngles.y, yAngle));
            // m_FollowSpeed is the SmoothDamp smoothing time in seconds, so larger values follow
            // more slowly.
            m_FollowAngles = Vector3.SmoothDamp(m_FollowAngles, currentAngles, ref m_FollowVelocity, m_FollowSpeed);

            // and update our existing local rotation transform accordingly (offsetting from the existing rotation that's been set
            // to face the target)
            transform.localRotation = m_OriginalRotation*Quaternion.Euler(-m_FollowAngles.x, m_FollowAngles.y, 0f);
        }
    }
}
