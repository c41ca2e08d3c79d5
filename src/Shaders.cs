/*
 * GLSL ES source for the textured program that PuzzleGLRenderer.Init compiles and links into
 * sp_Image. The vertex shader draws only vertices whose z lies within 0.1 of the depthPass
 * uniform, and the fragment shader discards everything else, so one buffer can be drawn one depth
 * layer at a time.
 */
namespace JigsawPuzzlesPro
{
    public class Shaders
    {
        //programs
        public static int sp_SolidColor;

        /// <summary>
        /// Program handle set by PuzzleGLRenderer.Init and used to look up uMVPMatrix.
        /// </summary>
        public static int sp_Image;


        //shaders

        public static string vs_Image = "uniform mat4 uMVPMatrix;" +
                "attribute vec3 vPosition;" +
                "attribute vec2 a_texCoord;" +
                "varying vec2 v_texCoord;" +
                "uniform float depthPass;" +
                "varying float isRendering;" +
                "void main() {" +
                    "if(vPosition.z > depthPass + 0.1) {" +
                        "isRendering = 0.0;" +
                        "} " +
                    "else if(vPosition.z < depthPass - 0.1){" +
                        "isRendering = 0.0;" +
                        "} " +
                    "else {" +
                        "isRendering = 1.0;" +
                        "gl_Position = uMVPMatrix * vec4(vPosition, 1.0);" +
                        "v_texCoord = a_texCoord;" +
                        "}" + 
                    "" +
                    "}";


        /// <summary>
        /// The interpolated flag is tested against 0.5, so fragments that come from excluded
        /// vertices are discarded instead of drawn.
        /// </summary>
        public static string fs_Image = "precision highp float;" +
                "varying vec2 v_texCoord;" +
                "uniform highp sampler2D s_texture;" +
                "varying float isRendering;" +
                "void main() {" +
                    "if(isRendering > 0.5) {" +
                        "gl_FragColor = texture2D(s_texture, v_texCoord);" +
                        "} else {" +
                        "discard;" +
                        "}" +
                    "}";
    }
}
