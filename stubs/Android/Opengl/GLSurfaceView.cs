// Stand-in for Android.Opengl.GLSurfaceView (Mono.Android): runs the renderer on a GL thread of its own while in the window.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Javax.Microedition.Khronos.Egl;
using Javax.Microedition.Khronos.Opengles;

namespace Android.Opengl
{
    public enum Rendermode
    {
        WhenDirty,
        Continuously
    }

    public class GLSurfaceView : Android.Views.View
    {
        public interface IRenderer
        {
            void OnSurfaceCreated(IGL10 gl, EGLConfig config);
            void OnSurfaceChanged(IGL10 gl, int width, int height);
            void OnDrawFrame(IGL10 gl);
        }

        readonly object gate = new object();
        readonly Queue<Action> events = new Queue<Action>();
        IRenderer renderer;
        Rendermode renderMode = Rendermode.Continuously;
        Thread thread;
        int generation;
        bool attached, paused, dirty;
        internal int FramesDrawn;

        internal bool IsRunning => thread != null;

        public GLSurfaceView(Context context) : base(context)
        {
        }

        public Rendermode RenderMode
        {
            get { return renderMode; }
            set
            {
                lock (gate)
                {
                    renderMode = value;
                    Monitor.PulseAll(gate);
                }
            }
        }

        public void SetEGLContextClientVersion(int version)
        {
        }

        public void SetRenderer(IRenderer renderer)
        {
            // A second call here swaps in the new renderer, unlike Android, which throws
            // IllegalStateException.
            this.renderer = renderer;
            Start();
        }

        public void RequestRender()
        {
            lock (gate)
            {
                dirty = true;
                Monitor.PulseAll(gate);
            }
        }

        public void QueueEvent(Action action)
        {
            lock (gate)
            {
                events.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public void OnPause()
        {
            paused = true;
            Stop();
        }

        public void OnResume()
        {
            paused = false;
            Start();
        }

        internal override void OnAttachedToWindowInternal()
        {
            base.OnAttachedToWindowInternal();
            attached = true;
            Start();
        }

        internal override void OnDetachedFromWindowInternal()
        {
            attached = false;
            Stop();
            base.OnDetachedFromWindowInternal();
        }

        void Start()
        {
            lock (gate)
            {
                if (renderer == null || thread != null || !attached || paused) return;
                dirty = true;
                int gen = generation;
                thread = new Thread(() => Run(gen)) { IsBackground = true, Name = "GLThread" };
                thread.Start();
            }
        }

        void Stop()
        {
            Thread t;
            lock (gate)
            {
                t = thread;
                if (t == null) return;
                thread = null;
                generation++;
                Monitor.PulseAll(gate);
            }
            if (t != Thread.CurrentThread) t.Join(1000);
        }

        void Run(int gen)
        {
            // The renderer always receives a null IGL10 here, unlike Android, which passes a GL
            // object.
            IGL10 gl = null;
            Guard(() => renderer.OnSurfaceCreated(gl, new EGLConfig()));
            // The size given is the layout parameters' width and height, or 0 without them.
            // Android passes the surface's pixel size.
            Guard(() => renderer.OnSurfaceChanged(gl, LayoutParameters?.Width ?? 0, LayoutParameters?.Height ?? 0));
            while (true)
            {
                Action[] todo;
                bool draw;
                lock (gate)
                {
                    while (gen == generation && events.Count == 0 && !dirty)
                    {
                        // In continuous mode this stub draws about every 16 ms, counted from the
                        // last wakeup, and not paced by the display as on Android.
                        if (renderMode == Rendermode.WhenDirty) Monitor.Wait(gate);
                        else if (!Monitor.Wait(gate, 16)) dirty = true;
                    }
                    if (gen != generation) return;
                    todo = events.ToArray();
                    events.Clear();
                    draw = dirty;
                    dirty = false;
                }
                foreach (Action action in todo) Guard(action);
                if (draw)
                {
                    Guard(() => renderer.OnDrawFrame(gl));
                    FramesDrawn++;
                }
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GLThread: " + e);
            }
        }
    }
}
