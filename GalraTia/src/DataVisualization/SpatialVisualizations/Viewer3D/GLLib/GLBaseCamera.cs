/*
 * Holds the state shared by 3D view cameras: position, look-at target, up and right vectors, zoom
 * distance limits and speed factors. Subclasses carry out moves by changing these fields directly.
 * CameraMatrix4 builds a view matrix from the current position, target and up vector each time it
 * is read.
 */
using OpenTK;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.GLLib
{
    public abstract class GLBaseCamera
    {
        private float _vSpeed = 1.0f;
        private float _hSpeed = 1.0f;
        private float _zoomSpeed = 1.0f;

        /// <summary>
        /// Each subclass decides what distance these limits bound. The ortho camera compares its
        /// height, and the orbit camera compares its distance to the target.
        /// </summary>
        private double _maximumDistanceFromTarget = 500;
        private double _minimumDistanceFromTarget = 1;

        /// <summary>
        /// The fields are protected so subclasses can change single components such as _position.Y.
        /// The properties return copies of the struct, so changing a component through them would
        /// not compile.
        /// </summary>
        protected Vector3 _position;
        protected Vector3 _lookAt;
        protected Vector3 _up;
        protected Vector3 _right;

        protected GLBaseCamera()
        {
        }

        public Vector3 LookAt
        {
            get { return _lookAt; }
            set { _lookAt = value; }
        }

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Vector3 Up
        {
            get { return _up; }
            set { _up = value; }
        }

        public Vector3 Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public double MaximumDistanceFromTarget
        {
            get { return _maximumDistanceFromTarget; }
            set { _maximumDistanceFromTarget = value; }
        }

        public double MinimumDistanceFromTarget
        {
            get { return _minimumDistanceFromTarget; }
            set { _minimumDistanceFromTarget = value; }
        }

        public Matrix4 CameraMatrix4
        {
            get
            {
                // The matrix is not cached, so it reflects every move or Reset made before the
                // read.
                return Matrix4.LookAt(Position, LookAt, Up);
            }
        }

        /// <summary>
        /// The speeds scale the input delta in the subclass move methods.
        /// </summary>
        protected float VSpeed
        {
            get { return _vSpeed; }
            set { _vSpeed = value; }
        }

        protected float HSpeed
        {
            get { return _hSpeed; }
            set { _hSpeed = value; }
        }

        protected float ZoomSpeed
        {
            get { return _zoomSpeed; }
            set { _zoomSpeed = value; }
        }
        public abstract void VerticalMove(float d);
        public abstract void HorizontalMove(float linear);
        public abstract void Elevate(float linear);

        public abstract void Zoom(float d);
        public abstract void Rotate(float degrees);

        public abstract void Reset();
    }
}
