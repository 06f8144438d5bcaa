// Stand-in for the SimpleJSON library (not the library): JSON.Parse, the indexer and ToString as
// AnalyticsUtils reads a store receipt, handed on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly JsonNode mNode;

        internal JSONNode(JsonNode node) { mNode = node; }

        public JSONNode this[string aKey] { get { return new JSONNode(mNode?[aKey]); } }

        /// <summary>The node as JSON text: a string comes quoted.</summary>
        public override string ToString() { return mNode == null ? "null" : mNode.ToJsonString(Plain); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonNode.Parse(aJSON)); }
    }
}
