/*
 * Abstracts JSON conversion, turning any object into a string and a string into a requested type
 * T.
 */
namespace EvdeRen.Logic.Serialization
{
    public interface IJsonSerializer
    {
        T DeserializeObject<T>(string json);

        string SerializeObject(object obj);
    }
}
