// Stand-in for the SimpleJSON library's JSONNode (library not available here): a parsed JSON value
// whose reads never throw; a missing key or index gives an empty node equal to null.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public static JSONNode Parse(string text)
        {
            return JSONParser.Parse(text);
        }

        public virtual JSONNode this[string key]
        {
            get { return new JSONLazy(); }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONLazy(); }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        // The plain value: a string without quotes, a number's text; "" for containers and missing nodes.
        internal virtual string Value
        {
            get { return string.Empty; }
        }

        // True for a missing node and for a JSON null: both compare equal to null.
        internal virtual bool IsNullLike
        {
            get { return false; }
        }

        internal virtual double AsDoubleValue
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }

        public int AsInt
        {
            get
            {
                double d = AsDoubleValue;
                if (double.IsNaN(d))
                    return 0;
                if (d >= int.MaxValue)
                    return int.MaxValue;
                if (d <= int.MinValue)
                    return int.MinValue;
                return (int)d;
            }
        }

        public float AsFloat
        {
            get { return (float)AsDoubleValue; }
        }

        internal abstract void WriteTo(StringBuilder sb);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        public static implicit operator string(JSONNode node)
        {
            return ReferenceEquals(node, null) ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
            if (b == null)
                return aNull;
            JSONNode other = b as JSONNode;
            if (other != null)
                return aNull ? other.IsNullLike : ReferenceEquals(a, other);
            string s = b as string;
            if (s != null)
                return !aNull && a.Value == s;
            return false;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static void WriteQuoted(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
