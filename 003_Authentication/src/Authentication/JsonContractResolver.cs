/*
 * Resolves JSON contracts exactly as Json.NET's DefaultContractResolver does, overriding nothing.
 */
namespace Authentication
{
    public sealed class JsonContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        public JsonContractResolver()
        {
        }
    }
}
