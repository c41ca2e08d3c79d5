// Stand-in for Javax.Microedition.Khronos.Egl / Opengles (Mono.Android): empty handles passed to the renderer.
namespace Javax.Microedition.Khronos.Egl
{
    public class EGLConfig : Java.Lang.Object
    {
    }
}

namespace Javax.Microedition.Khronos.Opengles
{
    public interface IGL10
    {
    }
}
