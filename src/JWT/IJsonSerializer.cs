/*
 * Declares conversion of objects to JSON strings and of JSON strings back into objects of a
 * requested type.
 */
namespace JWT
{
    public interface IJsonSerializer
    {
        string Serialize(object obj);

        T Deserialize<T>(string json);
    }
}
