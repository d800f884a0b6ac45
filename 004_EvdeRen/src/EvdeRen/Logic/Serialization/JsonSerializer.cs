/*
 * Forwards to Newtonsoft.Json's JsonConvert with its default settings, giving storage classes an
 * injectable serializer.
 */
using Newtonsoft.Json;

namespace EvdeRen.Logic.Serialization
{
    public class JsonSerializer : IJsonSerializer
    {
        public T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
