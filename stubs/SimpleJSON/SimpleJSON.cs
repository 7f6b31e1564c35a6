// Stand-in for SimpleJSON: JSON.Parse and node[key].Value, handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement? element;

        internal JSONNode(JsonElement? element)
        {
            this.element = element;
        }

        // A missing key gives an empty node, whose Value is "".
        public JSONNode this[string key] =>
            new JSONNode(element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out var child) ? child : null);

        public string Value => element == null ? "" : element.Value.ValueKind == JsonValueKind.String ? element.Value.GetString() : element.Value.GetRawText();
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) => new JSONNode(JsonDocument.Parse(json).RootElement.Clone());
    }
}
