/*
 * Draws the puzzle with OpenGL ES 2.0 as a GLSurfaceView renderer. OnSurfaceCreated reads the
 * device texture limits, builds and activates the sp_Image program and sets isReady. OnDrawFrame
 * then throttles the frame rate, loads textures through PuzzleManager and buffers through
 * MultiBuffer once each, and draws. Texture names live in one array: CreateTextures allocates
 * them, and the LoadTexture overloads fill slot id from a Bitmap, a background or a large file
 * decoded in tiles. The projection matrix is uploaded only while isMatrixChanged is set, so code
 * that moves or zooms the puzzle must raise that flag.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Opengl;
using Java.Lang;
using Java.Nio;
using Javax.Microedition.Khronos.Egl;
using Javax.Microedition.Khronos.Opengles;

namespace JigsawPuzzlesPro
{
    public class PuzzleGLRenderer : Java.Lang.Object, GLSurfaceView.IRenderer
    {
        /// <summary>
        /// Frame timing in milliseconds, used by OnDrawFrame to hold each frame to at least 33 ms.
        /// </summary>
        long startTime, endTime, dt;
        /// <summary>
        /// Points at the most recently constructed renderer, so other code can reach it without a
        /// reference.
        /// </summary>
        public static PuzzleGLRenderer Instance;
        /// <summary>
        /// Stays false until OnSurfaceCreated has run Init, and OnDrawFrame does nothing before
        /// then.
        /// </summary>
        public bool isReady = false;

        /// <summary>
        /// Filled in OnSurfaceCreated from GL_MAX_TEXTURE_IMAGE_UNITS and GL_MAX_TEXTURE_SIZE.
        /// </summary>
        public int maxTextureCount;
        public int maxTextureSize;

        /// <summary>
        /// GL texture names indexed by id; LoadTexture also binds slot id to texture unit
        /// GL_TEXTURE0 + id, so an id must be below the count passed to CreateTextures.
        /// </summary>
        private int[] textures;
        /// <summary>
        /// Reused column-major 4x4 buffer; only the diagonal and entries 12 and 13 are written, and
        /// the rest stay zero from array creation.
        /// </summary>
        float[] translateMatrix = new float[16];

        public int activeTexture = -1;
        private int mtrxhandle;

        public bool texturesLoaded = false;
        public bool buffersCreated = false;

        private int mainWidth;
        private int mainHeight;

        /// <summary>
        /// When true, the next Render recomputes the matrix and uploads it to the shader.
        /// </summary>
        public bool isMatrixChanged = true;
        public bool isChanged = true;

        private Context mContext;



        /// <summary>
        /// The sizes are the drawing area in pixels and drive both the viewport and the
        /// pixel-to-clip-space mapping.
        /// </summary>
        public PuzzleGLRenderer(Context c, int mainWidth, int mainHeight)  
        {
            this.mContext = c;
            Instance = this;
            this.mainWidth = mainWidth;
            this.mainHeight = mainHeight;
        }





        //-----------------------------OPENGL METHODS-----------------------------------
        #region  OPENGL METHODS


        public void Reset()
        {
            // Clearing texturesLoaded makes the next OnDrawFrame call PuzzleManager.LoadTextures
            // again once the manager is ready.
            activeTexture = -1;
            texturesLoaded = false;
            if (textures != null)
            {
                GLES20.GlDeleteTextures(textures.Length, textures, 0);
                textures = null;
            }
            // Forces a fresh matrix upload on the next frame.
            isMatrixChanged = true;
        }


        public void OnPause()
        {
            
        }

        public void OnResume()
        {
            
        }

        

        public void OnDrawFrame(IGL10 unused)
        {
            if (isReady)
            {
                endTime = Java.Lang.JavaSystem.CurrentTimeMillis();
                dt = endTime - startTime;
                // Sleeps off whatever is left of a 33 ms budget, about 30 frames per second; a
                // frame that took 20 ms sleeps 13 ms.
                if (dt < 33) System.Threading.Thread.Sleep((int)(33 - dt));
                startTime = Java.Lang.JavaSystem.CurrentTimeMillis();

                // Until PuzzleManager is ready there is nothing to draw, so the frame is skipped
                // and the previous contents remain.
                if (!texturesLoaded && !PuzzleManager.Instance.isReady) return;
                if (!texturesLoaded && PuzzleManager.Instance.isReady)
                {
                    PuzzleManager.Instance.LoadTextures();
                    texturesLoaded = true;
                }
                // Buffers are created once, on the GL thread, because MultiBuffer needs a live
                // context.
                if (!buffersCreated)
                {
                    MultiBuffer.Instance.CreateBuffers();
                    buffersCreated = true;
                }

                Render();
            }
        }

        private float[] GetTranslateMatrix()
        {
            // Scales puzzle pixels to clip space: with width 1000 and scale 1, x 0 maps to -1 and
            // x 1000 maps to +1.
            this.translateMatrix[0] = 2f * PuzzleManager.Instance.puzzleScale / mainWidth;
            this.translateMatrix[5] = 2f * PuzzleManager.Instance.puzzleScale / mainHeight;
            // Z is squeezed by 0.01 so the per-layer depth values the shader tests stay inside the
            // clip volume.
            this.translateMatrix[10] = 0.01f;
            this.translateMatrix[15] = 1f;
            this.translateMatrix[12] = -1f + 2f * PuzzleManager.Instance.puzzleTranslateX / mainWidth;
            // The (-2*scale + 2) term keeps the top edge fixed while zooming: with scale 2 and no
            // translation this entry is -3, and y = mainHeight maps to 4 - 3 = +1.
            this.translateMatrix[13] = (-1f + (-2f * PuzzleManager.Instance.puzzleScale + 2f)) - 2f * PuzzleManager.Instance.puzzleTranslateY / mainHeight;
            return translateMatrix;
        }

        private void Render()
        {
            GLES20.GlClear(GLES20.GlColorBufferBit);

            if (isMatrixChanged)
            {
                float[] myTranslateMatrix = GetTranslateMatrix();
                isMatrixChanged = false;
                // The location comes from sp_Image, which Init made the current program, so the
                // upload applies to it and persists until the next change.
                mtrxhandle = GLES20.GlGetUniformLocation(Shaders.sp_Image, "uMVPMatrix");
                GLES20.GlUniformMatrix4fv(mtrxhandle, 1, false, myTranslateMatrix, 0);
            }

            // The usingSingleBuffer flag from PuzzleManager is passed through to choose how
            // MultiBuffer draws.
            MultiBuffer.Instance.DrawElements(PuzzleManager.Instance.usingSingleBuffer);
        }


        public void Init()
        {
            try
            {
                //Set the view port
                GLES20.GlViewport(0, 0, mainWidth, mainHeight);

                //Set the clear color 
                GLES20.GlClearColor(1.0f, 1.0f, 1.0f, 1.0f);

                int vs_image = this.loadShader(GLES20.GlVertexShader, Shaders.vs_Image);
                int fs_image = this.loadShader(GLES20.GlFragmentShader, Shaders.fs_Image);

                Shaders.sp_Image = GLES20.GlCreateProgram();
                GLES20.GlAttachShader(Shaders.sp_Image, vs_image);
                GLES20.GlAttachShader(Shaders.sp_Image, fs_image);
                GLES20.GlLinkProgram(Shaders.sp_Image);
                GLES20.GlUseProgram(Shaders.sp_Image);

                // Standard alpha blending, so transparent puzzle-piece edges show what lies
                // beneath.
                GLES20.GlBlendFunc(GLES20.GlSrcAlpha, GLES20.GlOneMinusSrcAlpha);
                GLES20.GlEnable(GLES20.GlBlend);

                // Depth testing is off; draw order and the shader's depth window decide what
                // appears.
                GLES20.GlDisable(GLES20.GlDepthTest);

                GLES20.GlDisable(GLES20.GlDither);
                GLES20.GlCullFace(GLES20.GlBack);
            }
            catch(System.Exception e)
            {
                // Errors are logged and swallowed here, so OnSurfaceCreated still sets isReady.
                Reporter.LogAction("Error at PGRInit");
                Reporter.LogError(e);
            }
        }

        public void OnSurfaceChanged(IGL10 gl, int width, int height)
        {
            
        }

        public void OnSurfaceCreated(IGL10 gl, EGLConfig config)
        {
            try
            {
                // Index 0 receives the texture unit count and index 1 the largest texture side in
                // pixels.
                int[] maxTextureCounts = new int[2];
                GLES20.GlGetIntegerv(GLES20.GlMaxTextureImageUnits, maxTextureCounts, 0);
                GLES20.GlGetIntegerv(GLES20.GlMaxTextureSize, maxTextureCounts, 1);
                this.maxTextureCount = maxTextureCounts[0];
                this.maxTextureSize = maxTextureCounts[1];

                this.Init();
                this.isReady = true;
            }
            catch (System.Exception e)
            {
                Reporter.LogError(e);
                // Rethrows with only the message, after logging the original exception.
                throw new System.Exception(e.Message);
            }
        }








        public void CreateTextures(int count)
        {
            // Deletes previous names before making new ones, so calling this again replaces the
            // whole set.
            if (textures != null)
            {
                GLES20.GlDeleteTextures(textures.Length, textures, 0);
            }
            textures = new int[count];
            GLES20.GlGenTextures(count, textures, 0);
        }

        public void LoadTexture(int id, Bitmap bitmap, bool usingMipmaps, bool isRepeating)
        {
            try
            {
                // Slot id also selects the texture unit, so each texture remains bound on its own
                // unit.
                GLES20.GlActiveTexture(GLES20.GlTexture0 + id);
                GLES20.GlBindTexture(GLES20.GlTexture2d, textures[id]);
                // Uploads the bitmap at level 0; mipmaps must be generated after this upload, not
                // before.
                GLUtils.TexImage2D(GLES20.GlTexture2d, 0, bitmap, 0);
                if (usingMipmaps)
                {
                    GLES20.GlGenerateMipmap(GLES20.GlTexture2d);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinearMipmapLinear);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                }
                else
                {
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinear);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                }

                if (isRepeating)
                {
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlRepeat);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlRepeat);
                }
                else
                {
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);
                }
            }
            catch(System.Exception e)
            {
                Reporter.LogError(e);
                throw new System.Exception(e.Message);
            }
        }

        public void LoadBackground(int id, int backgroundId, bool usingMipmaps, bool isRepeating)
        {
            // Background id 0 selects the bundled default resource; any other id is used as an
            // index into the Backgrounds file paths.
            using (Bitmap bitmap = backgroundId == 0 ? BitmapFactory.DecodeResource(MainActivity.Instance.Resources, PuzzleDatabase.Instance.DefaultBackground) : BitmapFactory.DecodeFile(PuzzleDatabase.Instance.Backgrounds[backgroundId]))
            {
                // Backgrounds are always uploaded with mipmaps and repeat wrapping.
                LoadTexture(id, bitmap, true, true);
                // Recycle frees the pixel memory at once, before the using block disposes the
                // wrapper.
                bitmap.Recycle();
            }
        }

        /// <summary>
        /// Uploads a large image in tiles so the whole file never has to be decoded at once; each
        /// tile covers segmentSize * inSampleSize source pixels and becomes about segmentSize
        /// texture pixels.
        /// </summary>
        public void LoadTexture(int id, string filePath, bool usingMipmaps, bool isRepeating, int inSampleSize = 1, int alpha = 255, int segmentSize = 1024)
        {
            BitmapRegionDecoder wholeBitmap = null;
            try
            {
                BitmapFactory.Options op = new BitmapFactory.Options();
                // Reads only the width and height; no pixels are decoded here.
                op.InJustDecodeBounds = true;
                BitmapFactory.DecodeFile(filePath, op);
                int maxX = op.OutWidth;
                int maxY = op.OutHeight;

                GLES20.GlActiveTexture(GLES20.GlTexture0 + id);
                GLES20.GlBindTexture(GLES20.GlTexture2d, textures[id]);
                // Allocates an empty texture at the downsampled size; a 3000x2000 file with
                // inSampleSize 2 gives 1500x1000.
                GLES20.GlTexImage2D(GLES20.GlTexture2d, 0, GLES20.GlRgba, maxX / inSampleSize, maxY / inSampleSize, 0, GLES20.GlRgba, GLES20.GlUnsignedByte, (Java.Nio.Buffer)null);

                int xPos = 0;
                int yPos = 0;

                wholeBitmap = BitmapRegionDecoder.NewInstance(filePath, false);
                op = new BitmapFactory.Options();
                op.InSampleSize = inSampleSize;

                for (int i = xPos; i < maxX; i += segmentSize * inSampleSize)
                {
                    for (int j = yPos; j < maxY; j += segmentSize * inSampleSize)
                    {
                        // Clamps the tile to the image edge: with step 2048 and width 3000, the
                        // second column spans 2048 to 3000.
                        int decodeMaxX = i + segmentSize * inSampleSize >= maxX ? maxX : i + segmentSize * inSampleSize;
                        int decodeMaxY = j + segmentSize * inSampleSize >= maxY ? maxY : j + segmentSize * inSampleSize;

                        Bitmap croppedBitmap = wholeBitmap.DecodeRegion(new Rect(xPos + i, yPos + j, decodeMaxX, decodeMaxY), op);
                        if (alpha != 255)
                        {
                            // Canvas needs a mutable bitmap, so an immutable tile is first copied.
                            if (!croppedBitmap.IsMutable) croppedBitmap = ConvertToMutable(croppedBitmap);
                            using (Canvas canvas = new Canvas(croppedBitmap))
                            {
                                // DstOut scales each pixel's alpha by (1 - alpha/255), so alpha 64
                                // leaves about 75 percent opacity.
                                canvas.DrawColor(Android.Graphics.Color.Argb(alpha, 255, 255, 255), PorterDuff.Mode.DstOut);
                            }
                        }
                        if (croppedBitmap != null)
                        {
                            // Source offsets are divided by inSampleSize to get texture offsets,
                            // so the tile starting at source x 2048 lands at texture x 1024.
                            GLUtils.TexSubImage2D(GLES20.GlTexture2d, 0, xPos + i / inSampleSize, yPos + j / inSampleSize, croppedBitmap);
                            croppedBitmap?.Recycle();
                            croppedBitmap?.Dispose();
                        }
                    }
                }
                wholeBitmap.Recycle();

                if (usingMipmaps)
                {
                    GLES20.GlGenerateMipmap(GLES20.GlTexture2d);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinearMipmapLinear);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                }
                else
                {
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinear);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                }

                if (isRepeating)
                {
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlRepeat);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlRepeat);
                }
                else
                {
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
                    GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);
                }
            }
            catch(System.Exception e)
            {
                // Errors here are logged and not rethrown, unlike the Bitmap overload, and the
                // texture may be only partly filled.
                wholeBitmap?.Recycle();
                Reporter.LogError(e);
            }
        }



        public int loadShader(int type, string shaderCode)
        {
            try
            {
                // Returns the handle right after compiling; the compile status is not read here.
                int shader = GLES20.GlCreateShader(type);
                GLES20.GlShaderSource(shader, shaderCode);
                GLES20.GlCompileShader(shader);
                return shader;
            }
            catch (System.Exception e)
            {
                Reporter.LogError(e);
                throw new System.Exception(e.Message);
            }
        }

        private Android.Graphics.Bitmap ConvertToMutable(Android.Graphics.Bitmap bitmap)
        {
            // Copies as ARGB_8888 so the tile has an alpha channel, then recycles the original
            // because the caller keeps only the copy.
            Bitmap newVersion = bitmap.Copy(Bitmap.Config.Argb8888, true);
            bitmap.Recycle();
            return newVersion;
        }
        #endregion
    }
}
