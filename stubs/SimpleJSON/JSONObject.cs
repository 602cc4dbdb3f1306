// Stand-in for the SimpleJSON library's object node (library not available here): keys kept in order.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> _items = new List<KeyValuePair<string, JSONNode>>();
        private readonly Dictionary<string, int> _index = new Dictionary<string, int>();

        internal void Add(string key, JSONNode value)
        {
            int i;
            if (_index.TryGetValue(key, out i))
            {
                // A repeated key keeps its first position and takes the last value.
                _items[i] = new KeyValuePair<string, JSONNode>(key, value);
                return;
            }
            _index[key] = _items.Count;
            _items.Add(new KeyValuePair<string, JSONNode>(key, value));
        }

        public override JSONNode this[string key]
        {
            get
            {
                int i;
                if (key != null && _index.TryGetValue(key, out i))
                    return _items[i].Value;
                return new JSONLazy();
            }
        }

        // An index reads the values in the order the keys were written.
        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= _items.Count)
                    return new JSONLazy();
                return _items[index].Value;
            }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteQuoted(sb, _items[i].Key);
                sb.Append(':');
                _items[i].Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
