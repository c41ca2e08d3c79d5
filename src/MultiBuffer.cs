/*
 * Keeps the geometry for textured puzzle pieces, grouped by texture, plus one quad each for a
 * puzzle background and a board background, and mirrors it into OpenGL ES 2.0 buffer objects. The
 * expected order is: Init with the per-texture sprite counts; load per-piece UVs and vertices and
 * the two background quads; then CreateBuffers to allocate and upload the GL buffers. DrawElements
 * then runs each frame. Dirty flags connect the two sides: the load and show methods set
 * vertexChanged and indexChanged, and drawing consumes them, re-uploading changed vertices with
 * BufferSubData and changed indices in full.
 */
using System;
using System.Collections.Generic;
using Android.Opengl;
using Java.Nio;

namespace JigsawPuzzlesPro
{
    public class MultiBuffer
    {
        /// <summary>
        /// Set by each constructor call, so it refers to the most recently created instance.
        /// </summary>
        public static MultiBuffer Instance;

		HashSet<int> vertexUpdateList = new HashSet<int>();
		/// <summary>
		/// Per texture, 8 UV floats per sprite (4 corners, 2 floats each).
		/// </summary>
		float[][]  textureBuffers;
		/// <summary>
		/// Per texture, 12 position floats per sprite (4 corners, 3 floats each).
		/// </summary>
		float [][] vertexBuffers;
		/// <summary>
		/// Per texture, 6 shorts per sprite: two triangles per quad.
		/// </summary>
		short[][] indexBuffers;
		/// <summary>
		/// Filled only by ShowEdgePieces, with indices for the chosen pieces alone.
		/// </summary>
		short[][] edgeBuffers;
		/// <summary>
		/// Wrappers handed to GL. Slot textureCount holds the puzzle background and slot
		/// textureCount + 1 holds the board background.
		/// </summary>
		FloatBuffer[] textureBufs;
		FloatBuffer[] vertexBufs;
		ShortBuffer[] indexBufs;
		public int textureCount;
		int[] spriteCounts;
		/// <summary>
		/// Number of pieces in each texture's edge index list; each piece draws 6 indices.
		/// </summary>
		int[] edgeCounts;
		/// <summary>
		/// vertexChanged means the array was edited and needs rewrapping. vertexBufferChanged means
		/// the wrapper is ready to be pushed to GL. indexChanged means the next draw rebuilds and
		/// re-uploads that texture's indices.
		/// </summary>
		public bool[] vertexChanged;
		public bool[] indexChanged;
		public bool[] vertexBufferChanged;
		/// <summary>
		/// Layout with n = textureCount: UV buffers at 0..n-1, vertex buffers at n..2n-1, puzzle
		/// background vertex at 2n and UV at 2n+1, board background vertex at 2n+2 and UV at 2n+3.
		/// With n = 3 that is 10 entries, which is (3+2)*2.
		/// </summary>
		int[] gl_buffers;
		/// <summary>
		/// One index buffer per texture, then the puzzle background at n and the board background
		/// at n+1.
		/// </summary>
		int[] gl_indexBuffers;

        /// <summary>
        /// Selects edgeBuffers instead of indexBuffers when indices are built and drawn.
        /// </summary>
        public bool edgesOnly;
		/// <summary>
		/// Gates drawing of the puzzle background quad; BoardBackground does the same for the board
		/// quad.
		/// </summary>
		public bool PuzzleBackground;
        public bool BoardBackground;

		/// <summary>
		/// When not using a single buffer, pieces are drawn this many times; the second pass sets
		/// the depthPass uniform to 1.
		/// </summary>
		const int passCount = 2;

		/// <summary>
		/// A pending background request, recorded by ChangeBackground and consumed by
		/// CheckBackgroundChange.
		/// </summary>
		public int ChangedBackgroundId;
		public int ChangedBackgroundBitmap;
		public bool ChangedBackground;


        public MultiBuffer()
        {
            Instance = this;
        }

        /// <summary>
        /// Drops all state and deletes the GL buffer names, so Init and CreateBuffers must run
        /// again before drawing. Errors are logged, not rethrown.
        /// </summary>
        public void Reset()
        {
			try {
				textureBuffers = null;
				vertexBuffers = null;
				indexBuffers = null;
				edgeBuffers = null;
				textureBufs = null;
				vertexBufs = null;
				indexBufs = null;
				textureCount = 0;
				spriteCounts = null;
				edgeCounts = null;
				vertexChanged = null;
				indexChanged = null;
				PuzzleBackground = false;
				edgesOnly = false;
				BoardBackground = false;
				vertexBufferChanged = null;

				// The GL names are deleted before the arrays are nulled, so that no name is lost.
				if (gl_buffers != null) {
					GLES20.GlDeleteBuffers (gl_buffers.Length, gl_buffers, 0);
				}
				if (gl_indexBuffers != null) {
					GLES20.GlDeleteBuffers (gl_indexBuffers.Length, gl_indexBuffers, 0);
				}
				gl_buffers = null;
				gl_indexBuffers = null;
			
			} catch (Exception e) {

				Reporter.LogAction ("MBReset Failed");
				Reporter.LogError (e);
			}
        }

		/// <summary>
		/// Allocates every array with two extra slots for the backgrounds, then fills the piece
		/// index arrays. On failure it logs and throws a new Exception that carries only the
		/// message.
		/// </summary>
		public void Init(int[] spriteCounts)
		{
			try {

				Reporter.LogAction ("MBInit");
                
				this.spriteCounts = spriteCounts;

				textureCount = spriteCounts.Length;
				edgeCounts = new int[textureCount];

				//arrays are bigger to allow rendering backgrounds in the same buffers
				textureBuffers = new float[textureCount + 2][];
				vertexBuffers = new float[textureCount + 2][];
				indexBuffers = new short[textureCount + 2][];
				edgeBuffers = new short[textureCount + 2][];

				textureBufs = new FloatBuffer[textureCount + 2];
				vertexBufs = new FloatBuffer[textureCount + 2];
				indexBufs = new ShortBuffer[textureCount + 2];

				vertexChanged = new bool[textureCount + 2];
				indexChanged = new bool[textureCount + 2];
				vertexBufferChanged = new bool[textureCount + 2];

				// Piece slots start dirty. Because vertexChanged stays true after CreateBuffers,
				// the first DrawElements rewraps and uploads the vertices. The background slots
				// are filled later by the Load...BackgroundBuffers methods.
				for (int i = 0; i < textureCount; i++) {

					vertexChanged [i] = true;
					indexChanged [i] = true;

					// For example, spriteCounts[i] = 10 gives 80 UV floats, 120 position floats
					// and 60 indices.
					textureBuffers [i] = new float[spriteCounts [i] * 8];
					vertexBuffers [i] = new float[spriteCounts [i] * 12];
					indexBuffers [i] = new short[spriteCounts [i] * 6];
				}

				GenerateIndexBuffers ();
				
			} catch (Exception e) {
				Reporter.LogAction ("MBInit Failed");
				Reporter.LogError (e);
				throw new Exception (e.Message);
			}

		}

		/// <summary>
		/// Each quad becomes triangles (0,1,2) and (0,2,3) offset by si*4, so sprite 2 yields
		/// 8,9,10,8,10,11. Values keep their low 16 bits and GlUnsignedShort reads them unsigned,
		/// so at most 16384 sprites per texture get distinct vertices.
		/// </summary>
		void GenerateIndexBuffers()
		{

			for (int textureId = 0; textureId < textureCount; ++textureId) {

				for (int si = 0; si < spriteCounts [textureId]; ++si) {
					indexBuffers [textureId] [si * 6] = (short)(si * 4);
					indexBuffers [textureId] [si * 6 + 1] = (short)(si * 4 + 1);
					indexBuffers [textureId] [si * 6 + 2] = (short)(si * 4 + 2);
					indexBuffers [textureId] [si * 6 + 3] = (short)(si * 4);
					indexBuffers [textureId] [si * 6 + 4] = (short)(si * 4 + 2);
					indexBuffers [textureId] [si * 6 + 5] = (short)(si * 4 + 3);
				}
					
			}
		}

		/// <summary>
		/// Copies 8 floats into the piece's slot; pieceId 3 writes 24..31. No dirty flag is set,
		/// and UVs are uploaded only by CreateBuffers, so they must be loaded before it.
		/// </summary>
		public void LoadToTextureBuffer(float[] textureUV,int pieceId,int textureId)
		{
			for (int i = 0; i < 8; ++i) {
				textureBuffers [textureId] [pieceId * 8 + i] = textureUV [i];
			}
		}


		/// <summary>
		/// pieceId 3 writes 36..47. Setting vertexChanged makes the next DrawElements upload this
		/// texture's vertices.
		/// </summary>
		public void LoadToVertexBuffer(float[] vertex,int pieceId,int textureId)
		{
			for (int i = 0; i < 12; ++i) {
				vertexBuffers [textureId] [pieceId * 12 + i] = vertex [i];
			}

			vertexChanged [textureId] = true;
		}

		/// <summary>
		/// Puts a single quad in slot textureCount with a fixed index list. The vertex data must
		/// hold 4 corners of 3 floats and the UV data 4 corners of 2, since the indices reach 3.
		/// This must run before CreateBuffers, which reads these wrappers' capacities.
		/// </summary>
		public void LoadPuzzleBackgroundBuffers(float[] textureUV,float[] vertex)
		{
			try {

				short[] backgroundIndx = new short[]{ 0, 1, 2, 0, 2, 3 };

				indexBufs [textureCount] = ShortBuffer.Wrap (backgroundIndx);
				textureBufs[textureCount] = FloatBuffer.Wrap(textureUV);
				vertexBufs[textureCount] = FloatBuffer.Wrap(vertex);

			} catch (Exception e) { 
				Reporter.LogError (e);
			}
		}

		/// <summary>
		/// The same as the puzzle background, but for slot textureCount + 1.
		/// </summary>
		public void LoadBoardBackgroundBuffers(float[] textureUV,float[] vertex)
		{
			try {

				short[] backgroundIndx = new short[]{ 0, 1, 2, 0, 2, 3 };

				indexBufs [textureCount + 1] = ShortBuffer.Wrap (backgroundIndx);
				textureBufs[textureCount + 1] = FloatBuffer.Wrap(textureUV);
				vertexBufs[textureCount + 1] = FloatBuffer.Wrap(vertex);

			} catch (Exception e) { 
				Reporter.LogError (e);
			}
		}

		/// <summary>
		/// Clearing indexChanged makes DrawTextures rebuild this texture's indices only after the
		/// next change.
		/// </summary>
		void CreateIndexBuffer(int textureId)
		{
			try {
				indexBufs [textureId] = ShortBuffer.Wrap (indexBuffers [textureId]);
				indexChanged [textureId] = false;
			} catch (Exception e) {
				Reporter.LogError (e);
			}
		}

		/// <summary>
		/// edgeBuffers has an entry for a texture only after ShowEdgePieces has covered it;
		/// otherwise the wrap throws and the error is logged.
		/// </summary>
		void CreateEdgeIndexBuffer(int textureId)
		{
			try {
				indexBufs [textureId] = ShortBuffer.Wrap (edgeBuffers [textureId]);
				indexChanged [textureId] = false;
			} catch (Exception e) {
				Reporter.LogError (e);
			}
		}

		void CreateTextureBuffer(int textureId)
		{
			try {
				textureBufs [textureId] = FloatBuffer.Wrap (textureBuffers [textureId]);
			} catch (Exception e) {
				Reporter.LogError (e);
			}
		}

		/// <summary>
		/// Marks the wrapper so that CheckVertexBufferUpdates pushes it into the existing GL
		/// buffer.
		/// </summary>
		public void CreateVertexBuffer(int textureId)
		{
			try {
				vertexBufs [textureId] = FloatBuffer.Wrap (vertexBuffers [textureId]);
				vertexBufferChanged [textureId] = true;
			} catch (Exception e) {
				Reporter.LogError (e);
			}
		}

		/// <summary>
		/// Old names are deleted before new ones are generated, so repeated CreateBuffers calls
		/// replace rather than add buffers. The sizes match the layouts described on gl_buffers and
		/// gl_indexBuffers.
		/// </summary>
		void GenerateBuffers()
		{
			try {

			if (gl_buffers != null) {
				GLES20.GlDeleteBuffers (gl_buffers.Length, gl_buffers, 0);
			}
			gl_buffers = new int[(textureCount + 2) * 2];

			GLES20.GlGenBuffers ((textureCount + 2) * 2, gl_buffers, 0);

			if (gl_indexBuffers != null) {
				GLES20.GlDeleteBuffers (gl_indexBuffers.Length, gl_indexBuffers, 0);
			}

			gl_indexBuffers = new int[textureCount + 2];

			GLES20.GlGenBuffers (textureCount + 2, gl_indexBuffers, 0);

		
			} catch (Exception e) {

				Reporter.LogError (e);
			}
		}

        /// <summary>
        /// Order matters: GL names first, then wrapping the piece arrays, then uploading pieces and
        /// both backgrounds. Failures are logged and rethrown.
        /// </summary>
        public void CreateBuffers()
		{
			try {

				GenerateBuffers();

				int textureCoords = GLES20.GlGetAttribLocation (Shaders.sp_Image, "a_texCoord");
				int vertexPosition = GLES20.GlGetAttribLocation (Shaders.sp_Image, "vPosition");

				// Read the data in
				for (int textureId = 0; textureId < textureCount; ++textureId) {

					CreateTextureBuffer (textureId);
					// edgesOnly decides which index array is uploaded first.
					if (edgesOnly) CreateEdgeIndexBuffer (textureId); else CreateIndexBuffer (textureId);
					CreateVertexBuffer(textureId);

				}
						
				CreatePuzzleBuffers(textureCoords,vertexPosition);
				CreatePuzzleBackgroundBuffer (textureCoords,vertexPosition);
				CreateBoardBackgroundBuffer (textureCoords,vertexPosition);
			
			} catch (Exception e) {

				Reporter.LogAction ("Error at MBCreateBuffers");
				Reporter.LogError (e);
				throw new Exception (e.Message);
			}
		}


		void CreateBoardBackgroundBuffer(int textureCoords,int vertexPosition)
		{
			try {

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount + 3]);
				// The board UVs go into 2n+3 and its vertices into 2n+2. Byte sizes are float
				// capacity × 4 and short capacity × 2.
				GLES20.GlBufferData (GLES20.GlArrayBuffer, textureBufs[textureCount + 1].Capacity() *  4, textureBufs[textureCount + 1], GLES20.GlStaticDraw);
				GLES20.GlVertexAttribPointer (textureCoords, 2, GLES20.GlFloat, false, 0, 0);
				GLES20.GlEnableVertexAttribArray (textureCoords);

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, 0);
	
				//VERTEX
				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount + 2]);
				GLES20.GlBufferData (GLES20.GlArrayBuffer, vertexBufs[textureCount + 1].Capacity() * 4, vertexBufs[textureCount + 1], GLES20.GlStaticDraw);
				GLES20.GlVertexAttribPointer (vertexPosition, 3, GLES20.GlFloat, false, 0, 0);
				GLES20.GlEnableVertexAttribArray (vertexPosition);

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, 0);
			
				GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureCount + 1]);
				GLES20.GlBufferData (GLES20.GlElementArrayBuffer, indexBufs[textureCount + 1].Capacity() * 2, indexBufs[textureCount + 1], GLES20.GlStaticDraw);

				GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, 0);
			} catch (Exception e) {

				Reporter.LogAction ("Error at MBCreateBoardBackgroundBuffer");
				Reporter.LogError (e);
				throw new Exception (e.Message);
			}
		}

		void CreatePuzzleBackgroundBuffer(int textureCoords,int vertexPosition)
		{
			try {

				//TEXTURE

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount + 1]);
				// The puzzle background UVs go into 2n+1, its vertices into 2n and its indices
				// into slot n.
				GLES20.GlBufferData (GLES20.GlArrayBuffer, textureBufs[textureCount].Capacity() *  4, textureBufs[textureCount], GLES20.GlStaticDraw);
				GLES20.GlVertexAttribPointer (textureCoords, 2, GLES20.GlFloat, false, 0, 0);
				GLES20.GlEnableVertexAttribArray (textureCoords);

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, 0);

				//VERTEX
				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount ]);
				GLES20.GlBufferData (GLES20.GlArrayBuffer, vertexBufs[textureCount].Capacity() * 4, vertexBufs[textureCount], GLES20.GlStaticDraw);
				GLES20.GlVertexAttribPointer (vertexPosition, 3, GLES20.GlFloat, false, 0, 0);
				GLES20.GlEnableVertexAttribArray (vertexPosition);

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, 0);

				//INDEX

				GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureCount]);
				GLES20.GlBufferData (GLES20.GlElementArrayBuffer, indexBufs[textureCount].Capacity() * 2, indexBufs[textureCount], GLES20.GlStaticDraw);

				GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, 0);
			} catch (Exception e) {

				Reporter.LogAction ("Error at MBCreatePuzzleBackgroundBuffer");
				Reporter.LogError (e);
				throw new Exception (e.Message);
			}
		}

		/// <summary>
		/// For each texture, UVs go into gl_buffers[id], vertices into gl_buffers[n+id] and indices
		/// into gl_indexBuffers[id].
		/// </summary>
		void CreatePuzzleBuffers(int textureCoords,int vertexPosition)
		{
			try {
				for (int textureId = 0; textureId < textureCount; ++textureId) {

					//TEXTURE
					GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [textureId]);
					GLES20.GlBufferData (GLES20.GlArrayBuffer, textureBufs[textureId].Capacity() *  4, textureBufs[textureId], GLES20.GlStaticDraw);
					GLES20.GlVertexAttribPointer (textureCoords, 2, GLES20.GlFloat, false, 0, 0);
					GLES20.GlEnableVertexAttribArray (textureCoords);

					GLES20.GlBindBuffer (GLES20.GlArrayBuffer, 0);

					//VERTEX
					GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [textureCount + textureId]);
					//dynamic needed to be able to do updates to the buffer
					GLES20.GlBufferData (GLES20.GlArrayBuffer, vertexBufs[textureId].Capacity() * 4, vertexBufs[textureId], GLES20.GlDynamicDraw );
					GLES20.GlVertexAttribPointer (vertexPosition, 3, GLES20.GlFloat, false, 0, 0);
					GLES20.GlEnableVertexAttribArray (vertexPosition);

					GLES20.GlBindBuffer (GLES20.GlArrayBuffer, 0);

					//INDEX
					GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureId]);
					GLES20.GlBufferData (GLES20.GlElementArrayBuffer, indexBufs[textureId].Capacity() * 2, indexBufs[textureId], GLES20.GlStaticDraw);

					GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, 0);
				}

			} catch (Exception e) {

				Reporter.LogAction ("Error at MBCreatePuzzleBuffers");
				Reporter.LogError (e);
				throw new Exception (e.Message);
			}
		}

		/// <summary>
		/// Rebuilds each texture's edge list from a set of piece ids; piece 5 gives
		/// 20,21,22,20,22,23. The loop uses piecesToShow.Length, so the array must not be longer
		/// than textureCount. edgesOnly is not set here; the caller sets it. Set enumeration order
		/// only changes draw order.
		/// </summary>
		public void ShowEdgePieces(HashSet<int>[] piecesToShow)
		{

			for (int textureId = 0; textureId < piecesToShow.Length; ++textureId) {

				edgeBuffers [textureId] = new short[piecesToShow[textureId].Count * 6];
				int i = 0;
				foreach (int piece in piecesToShow[textureId]) {
					short si = (short)piece;
					edgeBuffers [textureId] [i] = (short)(si * 4);
					edgeBuffers [textureId] [i + 1] = (short)(si * 4 + 1);
					edgeBuffers [textureId] [i + 2] = (short)(si * 4 + 2);
					edgeBuffers [textureId] [i + 3] = (short)(si * 4);
					edgeBuffers [textureId] [i + 4] = (short)(si * 4 + 2);
					edgeBuffers [textureId] [i + 5] = (short)(si * 4 + 3);
					i += 6;
				}
				edgeCounts [textureId] = piecesToShow[textureId].Count;
				indexChanged [textureId] = true;
			}
		}

		/// <summary>
		/// Marks every texture dirty so that the next draw rewraps and uploads the full index
		/// arrays.
		/// </summary>
		public void ShowAllPieces()
		{
			edgesOnly = false;

			for (int textureId = 0; textureId < textureCount; ++textureId) {
				indexChanged [textureId] = true;
			}
		}

		/// <summary>
		/// Only records the request. The load itself happens at the start of the next DrawElements,
		/// together with the other GL calls.
		/// </summary>
		public void ChangeBackground(int id,int bitmapId)
		{
			ChangedBackgroundId = id;
			ChangedBackgroundBitmap = bitmapId;
			ChangedBackground = true;
		}

        /// <summary>
        /// Affects texture 0 only and replaces the array for the current mode. The draw count still
        /// comes from spriteCounts[0] or edgeCounts[0], not from this array's length.
        /// </summary>
        public void UpdateIndexBuffer(short[] indexArray)
		{
			if (edgesOnly) {
				edgeBuffers [0] = indexArray;
			} else {
				indexBuffers [0] = indexArray;
			}
			indexChanged [0] = true;
		}
		/// <summary>
		/// Each texture uses sampler unit textureId, and its vertex and UV buffers are rebound
		/// before drawing. A dirty index list is rewrapped and re-uploaded first; otherwise the
		/// element buffer already on the GPU is reused.
		/// </summary>
		void DrawTextures (int textureCoords,int vertexPosition,int mSamplerLoc)
		{
			for (int textureId = 0; textureId < textureCount; ++textureId) {

				GLES20.GlUniform1i (mSamplerLoc, textureId);

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [textureCount + textureId]);
				GLES20.GlVertexAttribPointer (vertexPosition, 3, GLES20.GlFloat, false, 0, 0);

				GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [textureId]);
				GLES20.GlVertexAttribPointer (textureCoords, 2, GLES20.GlFloat, false, 0, 0);

				if (indexChanged [textureId]) {
					if (edgesOnly) {
						//we create this index every time as we need to change it often and don't want to build dynamic memory for each run
						CreateEdgeIndexBuffer (textureId);

						GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureId]);
						GLES20.GlBufferData (GLES20.GlElementArrayBuffer, indexBufs[textureId].Capacity() * 2, indexBufs[textureId], GLES20.GlStaticDraw);

						// Draws only the listed pieces: edgeCounts × 6 indices.
						GLES20.GlDrawElements (GLES20.GlTriangles, edgeCounts [textureId] * 6, GLES20.GlUnsignedShort, 0);
					} else {
						//we create this index every time as we need to change it often and don't want to build dynamic memory for each run
						CreateIndexBuffer (textureId);

						GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureId]);
						GLES20.GlBufferData (GLES20.GlElementArrayBuffer, indexBufs[textureId].Capacity() * 2, indexBufs[textureId], GLES20.GlStaticDraw);

						GLES20.GlDrawElements (GLES20.GlTriangles, spriteCounts [textureId] * 6, GLES20.GlUnsignedShort, 0);
					}

				} else {
					if (edgesOnly) {

						GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureId]);

						GLES20.GlDrawElements (GLES20.GlTriangles, edgeCounts [textureId] * 6, GLES20.GlUnsignedShort, 0);
					} else {

						GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureId]);

						GLES20.GlDrawElements (GLES20.GlTriangles, spriteCounts [textureId] * 6, GLES20.GlUnsignedShort, 0);
					}
				}
			}
		}

		/// <summary>
		/// Overwrites the GL vertex buffer in place. This requires the array to be no larger than
		/// the allocation made by CreatePuzzleBuffers, which holds because vertex arrays are fixed
		/// at spriteCounts × 12 in Init.
		/// </summary>
		void CheckVertexBufferUpdates()
		{
			for (int i = 0; i < textureCount; ++i) {
				if (vertexBufferChanged [i]) {
					GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [textureCount + i]);
					GLES20.GlBufferSubData (GLES20.GlArrayBuffer, 0, vertexBufs[i].Capacity() * 4, vertexBufs[i]);
					vertexBufferChanged [i] = false;
				}
			}
		}

		/// <summary>
		/// Sets vertexBufferChanged through CreateVertexBuffer, so it must run before
		/// CheckVertexBufferUpdates. DrawElements calls them in that order.
		/// </summary>
		void CheckVertexUpdates()
		{
			for (int i = 0; i < textureCount;++i) {
				if (vertexChanged[i]) {
					CreateVertexBuffer (i);
					vertexChanged[i] = false;
				}
			}
		}

		/// <summary>
		/// Uses texture unit textureCount and always draws 6 indices: one quad.
		/// </summary>
		void DrawPuzzleBackground(int textureCoords,int vertexPosition,int mSamplerLoc)
		{
			GLES20.GlUniform1i (mSamplerLoc, textureCount);

			GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount]);
			GLES20.GlVertexAttribPointer (vertexPosition, 3, GLES20.GlFloat, false, 0, 0);

			GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount + 1]);
			GLES20.GlVertexAttribPointer (textureCoords, 2, GLES20.GlFloat, false, 0, 0);

			GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureCount]);

			GLES20.GlDrawElements (GLES20.GlTriangles, 6, GLES20.GlUnsignedShort, 0);

		}

		/// <summary>
		/// Uses texture unit textureCount + 1 and draws a single quad.
		/// </summary>
		void DrawBoardBackground(int textureCoords,int vertexPosition,int mSamplerLoc)
		{
			GLES20.GlUniform1i (mSamplerLoc, textureCount + 1);

			GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount + 2]);
			GLES20.GlVertexAttribPointer (vertexPosition, 3, GLES20.GlFloat, false, 0, 0);

			GLES20.GlBindBuffer (GLES20.GlArrayBuffer, gl_buffers [2 * textureCount + 3]);
			GLES20.GlVertexAttribPointer (textureCoords, 2, GLES20.GlFloat, false, 0, 0);

			GLES20.GlBindBuffer (GLES20.GlElementArrayBuffer, gl_indexBuffers [textureCount + 1]);

			GLES20.GlDrawElements (GLES20.GlTriangles, 6, GLES20.GlUnsignedShort, 0);
		}

        /// <summary>
        /// The per-frame entry point. Errors are logged and not rethrown, so a failed frame does
        /// not stop later calls.
        /// </summary>
        public void DrawElements(bool usingSingleBuffer)
		{
			try {

				int textureCoords = GLES20.GlGetAttribLocation (Shaders.sp_Image, "a_texCoord");
				int vertexPosition = GLES20.GlGetAttribLocation (Shaders.sp_Image, "vPosition");
				int mSamplerLoc = GLES20.GlGetUniformLocation (Shaders.sp_Image, "s_texture");
				int depthPos = GLES20.GlGetUniformLocation (Shaders.sp_Image, "depthPass");

				CheckBackgroundChange ();


				// The backgrounds and the first piece pass both use depthPass 0.
				GLES20.GlUniform1f (depthPos, 0.0f);

			
				// The board background is issued before the puzzle background, and both come
				// before the pieces.
				if (BoardBackground) {
					DrawBoardBackground (textureCoords, vertexPosition, mSamplerLoc);
				}

				if (PuzzleBackground) {
					DrawPuzzleBackground (textureCoords, vertexPosition, mSamplerLoc);
				}
				CheckVertexUpdates ();
				CheckVertexBufferUpdates ();

				if (!usingSingleBuffer) {
					// With passCount 2, i = 0 keeps depthPass at 0 and i = 1 sets it to 1, so the
					// pieces are drawn twice.
					for (int i = 0; i < passCount; ++i) {
						if (i != 0) {
							GLES20.GlUniform1f (depthPos, i);
						}

						DrawTextures (textureCoords, vertexPosition, mSamplerLoc);
					}
				} else {
					DrawTextures (textureCoords, vertexPosition, mSamplerLoc);
				}
			} catch (Exception e) {
				Reporter.LogError (e);
			}
		}

		/// <summary>
		/// The flag is cleared before the load, so a load that throws is not retried on every
		/// frame.
		/// </summary>
		void CheckBackgroundChange()
		{
			if (ChangedBackground) {
				ChangedBackground = false;
				PuzzleGLRenderer.Instance.LoadBackground (ChangedBackgroundId, ChangedBackgroundBitmap,true,true);
			}
		} 
		
    }
}
