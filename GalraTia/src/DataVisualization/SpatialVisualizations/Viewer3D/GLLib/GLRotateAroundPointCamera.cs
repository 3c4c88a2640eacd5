/*
 * Orbit camera with Y as up. Rotate swings the camera around the target about the Up vector and
 * turns Right with it. Zoom moves along the line to the target within the distance limits.
 * HorizontalMove slides along Right and VerticalMove slides along the view direction, both only in
 * X and Z, so heights stay the same. Elevate raises the camera alone, which tilts the view.
 */
using OpenTK;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.GLLib
{
    public class GLRotateAroundPointCamera : GLBaseCamera
    {
        public override void Rotate(float degrees)
        {
            Vector3 dirToCamera;
            // This is the offset from the target to the camera, which is rotated about Up by the
            // given angle.
            Vector3.Subtract(ref _position, ref _lookAt, out dirToCamera);

            var rot = Quaternion.FromAxisAngle(Up, MathHelper.DegreesToRadians(degrees));

            Vector3.Transform(ref dirToCamera, ref rot, out dirToCamera);
            // The previous height is kept. Example after Reset: the offset (0, 2.2, 7) rotated 90
            // degrees becomes (7, 2.2, 0), so the position becomes (7, 3.5, 0).
            Vector3 temp = new Vector3(_lookAt.X + dirToCamera.X, _position.Y, _lookAt.Z + dirToCamera.Z);
            _position = temp;

            // Right turns by the same rotation, so later horizontal pans run across the new view.
            Vector3.Transform(ref _right, ref rot, out temp);
            _right = temp;
        }

        public override void Zoom(float d)
        {
            Vector3 dirToCamera;
            Vector3.Subtract(ref _lookAt, ref _position, out dirToCamera);
            // The limits are checked against the distance before the step. A positive d moves
            // toward the target, so at distance 1 with minimum 1 a positive d does nothing.
            if ((dirToCamera.Length <= MinimumDistanceFromTarget && d >= 0.0) || (dirToCamera.Length >= MaximumDistanceFromTarget && d <= 0.0))
                return;
            dirToCamera.Normalize();
            Vector3.Multiply(ref dirToCamera, d * ZoomSpeed, out dirToCamera);
            Vector3 temp;
            Vector3.Add(ref _position, ref dirToCamera, out temp);
            _position = temp;
        }

        public override void Elevate(float linear)
        {
            // Only the camera rises, without HSpeed or VSpeed, and the target stays where it is.
            _position.Y += linear;
        }

        public override void HorizontalMove(float linear)
        {
            // horizontal: camera and target move along Right, which turns with the camera.
            Vector3 dirToCamera;
            Vector3.Multiply(ref _right, linear * HSpeed, out dirToCamera);
            Vector3 temp = new Vector3(_position.X + dirToCamera.X, _position.Y, _position.Z + dirToCamera.Z);
            _position = temp;
            temp = new Vector3(_lookAt.X + dirToCamera.X, _lookAt.Y, _lookAt.Z + dirToCamera.Z);
            _lookAt = temp;

        }

        public override void VerticalMove(float d)
        {
            Vector3 dirToCamera;
            Vector3.Subtract(ref _lookAt, ref _position, out dirToCamera);
            dirToCamera.Normalize();
            // The step is scaled before its Y part is dropped, so steep views move less. From the
            // Reset pose the direction is about (0, -0.30, -0.95), so each step covers 0.95 times
            // d times VSpeed.
            Vector3.Multiply(ref dirToCamera, d * VSpeed, out dirToCamera);
            Vector3 temp = new Vector3(_position.X + dirToCamera.X, _position.Y, _position.Z + dirToCamera.Z);
            _position = temp;
            temp = new Vector3(_lookAt.X+ dirToCamera.X, _lookAt.Y, _lookAt.Z + dirToCamera.Z);
            _lookAt = temp;
        }

        public override void Reset()
        {
            Position = new Vector3(0, 3.5f, 7.0f);
            LookAt = new Vector3(0, 1.3f, 0);
            Right = new Vector3(1, 0, 0);
            Up = Vector3.UnitY;
        }
    }
}
