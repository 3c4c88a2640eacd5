/*
 * A top-down camera: Reset places it at height 30 above the origin, with Z as up. Zoom changes
 * only the height, and the pans move the camera and target together along X and Z. Rotate and
 * Elevate do nothing.
 */
using OpenTK;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.GLLib
{
    public class GLOrthoCamera : GLBaseCamera
    {
        public GLOrthoCamera()
        {
            MinimumDistanceFromTarget = 5;
            ZoomSpeed = 1.0f;
            HSpeed = 2.0f;
            VSpeed = 2.0f;
        }
        public override void Rotate(float degrees)
        {
        }

        public override void Zoom(float d)
        {
            // A positive d lowers the camera, but not once it is at or below the minimum. A
            // negative d raises it, but not once it is at or above the maximum. The check happens
            // before the step, so Y 5.5 with minimum 5 and d 1 still moves the camera to 4.5.
            if ((Position.Y <= MinimumDistanceFromTarget && d >= 0.0) ||
                (Position.Y >= MaximumDistanceFromTarget && d <= 0.0))
                return;
            _position.Y -= d * ZoomSpeed;
        }

        public override void Elevate(float linear)
        {
        }

        public override void HorizontalMove(float linear)
        {
            // Shifting the camera and target by the same amount keeps the view direction fixed.
            _lookAt.X -= linear * HSpeed;
            _position.X -= linear * HSpeed;
        }

        public override void VerticalMove(float d)
        {
            _lookAt.Z += d * VSpeed;
            _position.Z += d * VSpeed;
        }

        public override void Reset()
        {
            Position = new Vector3(0.0f, 30.0f, 0.0f);
            LookAt = Vector3.Zero;
            Up = Vector3.UnitZ;
            Right = Vector3.UnitX;
        }
    }
}
