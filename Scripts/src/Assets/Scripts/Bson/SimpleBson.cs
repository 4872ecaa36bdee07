/*
 * Round-trips a BSONObject through BSON bytes over in-memory streams; Load wraps the parsed
 * JObject in a new BSONObject, so callers get the cast-friendly type back.
 */
using System.IO;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Bson
{
    /// <summary>
    /// Turns a BSONObject into BSON bytes and back.
    /// </summary>
    public static class SimpleBson
    {
        public static byte[] Dump(BSONObject obj)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BsonDataWriter(stream))
            {
                obj.WriteTo(writer);
                // Flushing first moves any buffered output into the stream, so ToArray returns the
                // whole document.
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static BSONObject Load(byte[] data)
        {
            using (var reader = new BsonDataReader(new MemoryStream(data)))
            {
                return new BSONObject(JObject.Load(reader));
            }
        }
    }
}
