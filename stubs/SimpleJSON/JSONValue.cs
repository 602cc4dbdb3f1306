// Stand-in for the SimpleJSON library's leaf nodes (library not available here): string, number, true/false, null.
using System.Text;

namespace SimpleJSON
{
    public enum JSONValueKind
    {
        String,
        Number,
        Bool,
        Null
    }

    public class JSONValue : JSONNode
    {
        private readonly string _text;

        public JSONValueKind Kind { get; private set; }

        internal JSONValue(JSONValueKind kind, string text)
        {
            Kind = kind;
            _text = text;
        }

        internal override string Value
        {
            get { return Kind == JSONValueKind.Null ? string.Empty : _text; }
        }

        internal override bool IsNullLike
        {
            get { return Kind == JSONValueKind.Null; }
        }

        internal override double AsDoubleValue
        {
            get
            {
                if (Kind == JSONValueKind.Bool)
                    return _text == "true" ? 1.0 : 0.0;
                return base.AsDoubleValue;
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            if (Kind == JSONValueKind.String)
                WriteQuoted(sb, _text);
            else if (Kind == JSONValueKind.Null)
                sb.Append("null");
            else
                sb.Append(_text);
        }
    }
}
