// Stand-in for SharpSerializer (Polenter.Serialization): type-named JSON through Newtonsoft.Json, the stand-in's own file format.
using System;
using System.IO;
using Newtonsoft.Json;

namespace Polenter.Serialization
{
    public enum BinarySerializationMode
    {
        SizeOptimized,
        Burst
    }

    public class SharpSerializerBinarySettings
    {
        public SharpSerializerBinarySettings(BinarySerializationMode mode)
        {
        }
    }

    public class SharpSerializer
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple };

        public SharpSerializer(SharpSerializerBinarySettings settings)
        {
        }

        public void Serialize(object obj, string filePath)
        {
            // Written beside the target, then moved over it, so a crash never leaves half a file.
            string temp = filePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(obj, typeof(object), Formatting.None, Settings));
            File.Move(temp, filePath, true);
        }

        public object Deserialize(string filePath)
        {
            return JsonConvert.DeserializeObject(File.ReadAllText(filePath), Settings);
        }
    }
}
