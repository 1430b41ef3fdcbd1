// Stand-in for the SimpleJSON library, which NuGet doesn't serve: only what the game calls, built on
// System.Text.Json.
using System.Text.Json;

namespace SimpleJSON {
	public static class JSON {
		public static JSONNode Parse(string text) {
			return new JSONNode(JsonDocument.Parse(text).RootElement);
		}
	}

#pragma warning disable CS0660, CS0661
	/// <summary>
	/// One value of a parsed document. An absent key gives null, and the string cast gives a
	/// string's value or a number's text.
	/// </summary>
	public class JSONNode {
		private JsonElement m_Element;

		public JSONNode(JsonElement element) {
			m_Element = element;
		}

		public JSONNode this[string key] {
			get { return m_Element.ValueKind == JsonValueKind.Object && m_Element.TryGetProperty(key,out JsonElement value) ? new JSONNode(value) : null; }
		}

		public static explicit operator string(JSONNode node) {
			if( node is null ) {
				return null;
			}
			return node.m_Element.ValueKind == JsonValueKind.String ? node.m_Element.GetString() : node.m_Element.GetRawText();
		}

		public static bool operator ==(JSONNode node,string text) {
			return (string)node == text;
		}

		public static bool operator !=(JSONNode node,string text) {
			return (string)node != text;
		}
	}
}
