// Stand-in for the SimpleJSON library, written from NativePluginMgr's calls; parsing is done by
// System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool exists;

        internal JSONNode(JsonElement element, bool exists) { this.element = element; this.exists = exists; }

        public JSONNode this[string key]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement child))
                    return new JSONNode(child, true);
                return new JSONNode(default(JsonElement), false);
            }
        }

        public static implicit operator string(JSONNode node)
        {
            if (node == null || !node.exists) return null;
            return node.element.ValueKind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            // Malformed text throws JsonException here, while SimpleJSON's own parser is looser
            // and accepts, for instance, unquoted values.
            using (var doc = JsonDocument.Parse(text)) return new JSONNode(doc.RootElement.Clone(), true);
        }
    }
}
