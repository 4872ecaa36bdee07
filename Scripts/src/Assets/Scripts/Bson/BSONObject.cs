using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Bson
{
    /// <summary>
    /// A BSON document: a JObject whose values are read back with casts such as (int)obj["Car"].
    /// </summary>
    public class BSONObject : JObject
    {
        public BSONObject()
        {
        }

        public BSONObject(JObject other) : base(other)
        {
        }
    }
}
