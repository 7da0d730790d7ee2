// Small replacement for the SimpleJSON reader, which no registry serves: the parsing is handed on to
// System.Text.Json, and only the members that the game reads are here.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) => new JSONNode(JsonDocument.Parse(text).RootElement);
    }

    public class JSONNode
    {
        protected readonly JsonElement element;

        internal JSONNode(JsonElement element) => this.element = element;

        public JSONNode this[string key] => new JSONNode(element.GetProperty(key));
        public JSONNode this[int index] => new JSONNode(element[index]);
        public IEnumerable<string> Keys => element.EnumerateObject().Select(p => p.Name);
        public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : element.EnumerateObject().Count();
        public JSONArray AsArray => new JSONArray(element);

        /// <summary>A JSON null reads as a null string.</summary>
        public string Value => element.ValueKind switch
        {
            JsonValueKind.Null => null,
            JsonValueKind.String => element.GetString(),
            _ => element.GetRawText(),
        };

        public static implicit operator string(JSONNode node) => node.Value;
        public static implicit operator int(JSONNode node) => node.element.GetInt32();
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element)
        {
        }
    }
}
