// Stand-in for OpenTK's GLControl: a UserControl holding an OpenGL context made by OpenTK on the
// control's own window (X11 under Mono, the window handle elsewhere). Own code, written from callers.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        IGraphicsContext context;
        IWindowInfo windowInfo;
        bool vsync;

        public GLControl()
        {
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = false;
        }

        [Browsable(false)]
        public IGraphicsContext Context => context;

        public bool VSync
        {
            get => vsync;
            set
            {
                vsync = value;
                if (context != null)
                    context.SwapInterval = value ? 1 : 0;
            }
        }

        public void MakeCurrent()
        {
            ValidateState();
            context.MakeCurrent(windowInfo);
        }

        public void SwapBuffers()
        {
            ValidateState();
            context.SwapBuffers();
        }

        void ValidateState()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsHandleCreated)
                CreateControl();
            // A missing context throws here, whereas OpenTK's GLControl recreates the window
            // handle to get a new context.
            if (context == null)
                throw new InvalidOperationException("The OpenGL context could not be made for this control.");
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            windowInfo = CreateWindowInfo();
            context = new GraphicsContext(GraphicsMode.Default, windowInfo);
            context.MakeCurrent(windowInfo);
            ((IGraphicsContextInternal)context).LoadAll();
            context.SwapInterval = vsync ? 1 : 0;
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (context != null)
            {
                context.Dispose();
                context = null;
            }
            windowInfo?.Dispose();
            windowInfo = null;
            base.OnHandleDestroyed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            context?.Update(windowInfo);
            base.OnResize(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        IWindowInfo CreateWindowInfo()
        {
            if (Configuration.RunningOnWindows)
                return Utilities.CreateWindowsWindowInfo(Handle);
            // Mono's X11 driver keeps the display, screen and root window in static fields.
            Type xplatui = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            if (xplatui == null)
                throw new PlatformNotSupportedException("GLControl needs Windows or Mono's X11 driver.");
            object Field(string name) => xplatui.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            return Utilities.CreateX11WindowInfo((IntPtr)Field("DisplayHandle"), (int)Field("ScreenNo"), Handle, (IntPtr)Field("RootWindow"), IntPtr.Zero);
        }
    }
}
