// Stand-in for the SimpleJSON library's array node (library not available here).
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        internal void Add(JSONNode value)
        {
            _items.Add(value);
        }

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= _items.Count)
                    return new JSONLazy();
                return _items[index];
            }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                _items[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
