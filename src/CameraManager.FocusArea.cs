using UnityEngine;

public partial class CameraManager
{
    private FocusArea focusArea;

    /// <summary>
    /// A box of the given size on the ground plane around the target; it moves only as far as
    /// needed to keep the target inside, so small moves of the target don't shake the camera.
    /// </summary>
    public struct FocusArea
    {
        public Vector3 centre;
        private float _halfSize;

        public FocusArea(Vector3 centre, float size)
        {
            this.centre = centre;
            _halfSize = size / 2f;
        }

        public void Update(Vector3 target)
        {
            centre.x += Shift(target.x - centre.x);
            centre.z += Shift(target.z - centre.z);
        }

        private float Shift(float offset)
        {
            if (offset > _halfSize) return offset - _halfSize;
            if (offset < -_halfSize) return offset + _halfSize;
            return 0f;
        }
    }
}
