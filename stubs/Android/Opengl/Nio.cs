// Stand-in for Java.Nio (Mono.Android): buffers that only wrap the app's arrays.
namespace Java.Nio
{
    public abstract class Buffer : Java.Lang.Object
    {
        internal System.Array Data;

        public int Capacity()
        {
            return Data.Length;
        }
    }

    public sealed class FloatBuffer : Buffer
    {
        FloatBuffer(float[] array)
        {
            Data = array;
        }

        public static FloatBuffer Wrap(float[] array)
        {
            return new FloatBuffer(array);
        }
    }

    public sealed class ShortBuffer : Buffer
    {
        ShortBuffer(short[] array)
        {
            Data = array;
        }

        public static ShortBuffer Wrap(short[] array)
        {
            return new ShortBuffer(array);
        }
    }
}
