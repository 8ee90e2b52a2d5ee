/*
 * Implements IJsonSerializer with Unity's JsonUtility, so types must follow its rules, such as
 * using serializable fields.
 */
using UnityEngine;

namespace JWT
{
    public class DefaultJsonSerializer : IJsonSerializer
    {
        public string Serialize(object obj)
        {
            return UnityEngine.JsonUtility.ToJson(obj);
        }

        public T Deserialize<T>(string json)
        {
            return UnityEngine.JsonUtility.FromJson<T>(json);
        }
    }
}
