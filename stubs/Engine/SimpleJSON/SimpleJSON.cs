// Stand-in for the SimpleJSON library (namespace Holoville.GameCore.External.SimpleJSON; JSONBinaryTag is the game's own):
// parses with System.Text.Json into nodes read by key or position. A missing key reads as a node that equals null.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Holoville.GameCore.External.SimpleJSON
{
	public static class JSON
	{
		/// <summary>The parsed tree, or null when the text is not JSON.</summary>
		public static JSONNode Parse(string aJSON)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse(aJSON)) return JSONNode.From(doc.RootElement);
			} catch (JsonException) {
				// Malformed text gives null here, while SimpleJSON's own parser throws on some
				// malformed text, such as unbalanced quotes or too many closing brackets.
				return null;
			}
		}
	}

	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && (a is null || a is JSONLazyCreator)) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return Value; }

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					var c = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) c.Add(p.Name, From(p.Value));
					return c;
				case JsonValueKind.Array:
					var a = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
					return a;
				case JsonValueKind.String:
					return new JSONData(e.GetString());
				default:
					return new JSONData(e.GetRawText());
			}
		}
	}

	public class JSONData : JSONNode
	{
		string _value;
		public JSONData(string aData) { _value = aData; }
		public override string Value { get { return _value; } set { _value = value; } }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> _list = new List<JSONNode>();
		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= _list.Count ? new JSONLazyCreator() : _list[aIndex]; }
			set { if (aIndex >= 0 && aIndex < _list.Count) _list[aIndex] = value; else _list.Add(value); }
		}
		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(); } set { _list.Add(value); } }
		public override int Count { get { return _list.Count; } }
		public void Add(JSONNode item) { _list.Add(item); }
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> _items = new List<KeyValuePair<string, JSONNode>>();
		public override JSONNode this[string aKey]
		{
			get {
				foreach (var item in _items) if (item.Key == aKey) return item.Value;
				return new JSONLazyCreator();
			}
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= _items.Count ? null : _items[aIndex].Value; }
			set { if (aIndex >= 0 && aIndex < _items.Count) _items[aIndex] = new KeyValuePair<string, JSONNode>(_items[aIndex].Key, value); }
		}
		public override int Count { get { return _items.Count; } }
		public void Add(string aKey, JSONNode aItem)
		{
			_items.RemoveAll(i => i.Key == aKey);
			_items.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
		}
	}

	/// <summary>What a missing key reads as: equals null, reads as an empty value.</summary>
	public class JSONLazyCreator : JSONNode
	{
		/// <summary>
		/// Assignments through a missing key or index are dropped in this stub, unlike SimpleJSON,
		/// where setting a value on a lazy creator creates the node and adds it to the parent it
		/// was read from.
		/// </summary>
		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(); } set { } }
		public override JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } set { } }
	}
}
