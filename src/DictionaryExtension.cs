using System.Collections.Generic;


public static class DictionaryExtension
{
    /// <summary>
    /// Get the entire list of Dictionary Items as string
    /// Useful for easy debugging
    /// </summary>
    public static string ToText<T>(this Dictionary<string,T> dictionary)
    {
        string data = "Count:" + dictionary.Count + "\n";
        
        // Entries come in Dictionary enumeration order, which need not match insertion order.
        foreach ( var item in dictionary )
        {
            data += string.Format( "Key = {0}, Value = {1}\n" , item.Key , item.Value );
        }
        return data;
    }
}
