/*
 * Deep-copies an object by writing it with a data contract serializer to a memory stream and
 * reading it back as T.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Models
{
    public static class Entity
    {
        public static T Clone<T>(T obj)
        {
            // The serializer is built for the runtime type, so a derived instance copies whole; a
            // null obj throws a NullReferenceException here.
            var dataContractSerializer = new DataContractSerializer(obj.GetType());
            using (var memoryStream = new MemoryStream())
            {
                dataContractSerializer.WriteObject(memoryStream, obj);
                // Rewinding is needed because ReadObject would otherwise start at the end of the
                // just-written stream.
                memoryStream.Position = 0L;
                return (T)dataContractSerializer.ReadObject(memoryStream);
            }
        }
    }
}
