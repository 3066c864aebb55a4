// Stand-in for the OpenTK GLControl package (not served): a WinForms control that makes an OpenGL
// context on its own window with OpenTK 2.0 and shows what was drawn on SwapBuffers.
using System;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        private IWindowInfo windowInfo;
        private GraphicsContext context;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            windowInfo = Utilities.CreateWindowsWindowInfo(Handle);
            context = new GraphicsContext(GraphicsMode.Default, windowInfo);
            context.MakeCurrent(windowInfo);
            context.LoadAll();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            context?.Dispose();
            context = null;
            base.OnHandleDestroyed(e);
        }

        public void SwapBuffers()
        {
            context.SwapBuffers();
        }
    }
}
