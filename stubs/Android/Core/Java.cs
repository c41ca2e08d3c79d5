// Stand-in for the Java runtime types of Mono.Android (Java.Lang, Java.Lang.Reflect, Java.IO).
using System;

namespace Java.Lang
{
    public class Object
    {
        public Class Class => new Class(GetType());
    }

    public class Class
    {
        readonly Type type;

        internal Class(Type type)
        {
            this.type = type;
        }

        public Reflect.Method GetMethod(string name)
        {
            // A name that is not found gives a Method holding null here, failing only at Invoke,
            // where Java's getMethod throws NoSuchMethodException.
            return new Reflect.Method(type.GetMethod(name));
        }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}

namespace Java.Lang.Reflect
{
    public class Method
    {
        readonly System.Reflection.MethodInfo method;

        internal Method(System.Reflection.MethodInfo method)
        {
            this.method = method;
        }

        public object Invoke(object obj)
        {
            return method.Invoke(obj, null);
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public string AbsolutePath { get; }

        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public override string ToString()
        {
            return AbsolutePath;
        }
    }

    public class FileDescriptor : Java.Lang.Object
    {
        internal string Path;
    }
}
