// Stand-in for the SimpleJSON library's placeholder for a missing key or index (library not available here):
// equal to null, reads as 0 / "" with Count 0, and indexing it again gives another empty node.
using System.Text;

namespace SimpleJSON
{
    public class JSONLazy : JSONNode
    {
        internal override bool IsNullLike
        {
            get { return true; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
        }
    }
}
