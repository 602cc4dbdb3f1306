// Stand-in for the SimpleJSON library's JSON entry point (library not available here).
namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.Parse(text);
        }
    }
}
