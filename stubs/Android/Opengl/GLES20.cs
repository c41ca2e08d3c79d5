// Stand-in for Android.Opengl.GLES20 and GLUtils (Mono.Android): no GPU; names handed out, device limits answered, the rest records nothing.
using System.Threading;
using Android.Graphics;
using Java.Nio;

namespace Android.Opengl
{
    public static class GLES20
    {
        public const int GlTriangles = 0x0004;
        public const int GlSrcAlpha = 0x0302;
        public const int GlOneMinusSrcAlpha = 0x0303;
        public const int GlBack = 0x0405;
        public const int GlDepthTest = 0x0B71;
        public const int GlDither = 0x0BD0;
        public const int GlBlend = 0x0BE2;
        public const int GlMaxTextureSize = 0x0D33;
        public const int GlTexture2d = 0x0DE1;
        public const int GlUnsignedByte = 0x1401;
        public const int GlUnsignedShort = 0x1403;
        public const int GlFloat = 0x1406;
        public const int GlRgba = 0x1908;
        public const int GlLinear = 0x2601;
        public const int GlLinearMipmapLinear = 0x2703;
        public const int GlTextureMagFilter = 0x2800;
        public const int GlTextureMinFilter = 0x2801;
        public const int GlTextureWrapS = 0x2802;
        public const int GlTextureWrapT = 0x2803;
        public const int GlRepeat = 0x2901;
        public const int GlColorBufferBit = 0x4000;
        public const int GlClampToEdge = 0x812F;
        public const int GlTexture0 = 0x84C0;
        public const int GlMaxTextureImageUnits = 0x8872;
        public const int GlArrayBuffer = 0x8892;
        public const int GlElementArrayBuffer = 0x8893;
        public const int GlStaticDraw = 0x88E4;
        public const int GlDynamicDraw = 0x88E8;
        public const int GlFragmentShader = 0x8B30;
        public const int GlVertexShader = 0x8B31;

        static int lastName;

        /// <summary>
        /// One counter numbers textures, buffers, programs and shaders alike, and names are never
        /// reused after a delete, since deletes do nothing here. GL numbers textures and buffers
        /// separately.
        /// </summary>
        static int NewName()
        {
            return Interlocked.Increment(ref lastName);
        }

        static void GenNames(int n, int[] names, int offset)
        {
            for (int i = 0; i < n; i++)
            {
                names[offset + i] = NewName();
            }
        }

        public static void GlGenTextures(int n, int[] textures, int offset)
        {
            GenNames(n, textures, offset);
        }

        public static void GlGenBuffers(int n, int[] buffers, int offset)
        {
            GenNames(n, buffers, offset);
        }

        public static int GlCreateProgram()
        {
            return NewName();
        }

        public static int GlCreateShader(int type)
        {
            return NewName();
        }

        public static void GlGetIntegerv(int pname, int[] p, int offset)
        {
            // This stub gives fixed answers: 4096 for the maximum texture size, 16 for texture
            // units and 0 for any other name. A real device reports its own limits.
            p[offset] = pname == GlMaxTextureSize ? 4096 : pname == GlMaxTextureImageUnits ? 16 : 0;
        }

        public static int GlGetAttribLocation(int program, string name)
        {
            // This stub gives 0 for vPosition and 1 for any other name, even a name the program
            // lacks, where GL gives -1.
            return name == "vPosition" ? 0 : 1;
        }

        public static int GlGetUniformLocation(int program, string name)
        {
            // This stub gives 2 for every name, so two uniforms share one location. GL gives -1
            // for a name the program lacks.
            return 2;
        }

        public static void GlDeleteTextures(int n, int[] textures, int offset) { }
        public static void GlDeleteBuffers(int n, int[] buffers, int offset) { }
        public static void GlActiveTexture(int texture) { }
        public static void GlAttachShader(int program, int shader) { }
        public static void GlBindBuffer(int target, int buffer) { }
        public static void GlBindTexture(int target, int texture) { }
        public static void GlBlendFunc(int sfactor, int dfactor) { }
        public static void GlBufferData(int target, int size, Buffer data, int usage) { }
        public static void GlBufferSubData(int target, int offset, int size, Buffer data) { }
        public static void GlClear(int mask) { }
        public static void GlClearColor(float red, float green, float blue, float alpha) { }
        public static void GlCompileShader(int shader) { }
        public static void GlCullFace(int mode) { }
        public static void GlDisable(int cap) { }
        public static void GlDrawElements(int mode, int count, int type, int offset) { }
        public static void GlEnable(int cap) { }
        public static void GlEnableVertexAttribArray(int index) { }
        public static void GlGenerateMipmap(int target) { }
        public static void GlLinkProgram(int program) { }
        public static void GlShaderSource(int shader, string source) { }
        public static void GlTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, Buffer pixels) { }
        public static void GlTexParameteri(int target, int pname, int param) { }
        public static void GlUniform1f(int location, float x) { }
        public static void GlUniform1i(int location, int x) { }
        public static void GlUniformMatrix4fv(int location, int count, bool transpose, float[] value, int offset) { }
        public static void GlUseProgram(int program) { }
        public static void GlVertexAttribPointer(int indx, int size, int type, bool normalized, int stride, int offset) { }
        public static void GlViewport(int x, int y, int width, int height) { }
    }

    public static class GLUtils
    {
        public static void TexImage2D(int target, int level, Bitmap bitmap, int border) { }
        public static void TexSubImage2D(int target, int level, int xoffset, int yoffset, Bitmap bitmap) { }
    }
}
