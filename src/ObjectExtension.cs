using System.Reflection;
using System.Text;

public static class ObjectExtension
{
    /// <summary>
    /// Get the entire list of fields along with their values and object type it belongs to
    /// Useful for easy debugging
    /// </summary>
    public static string FieldsList( this object obj )
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine( obj.GetType().ToString() );

        // With no flags, only public fields are listed, static ones included; properties and
        // private fields are not.
        FieldInfo[] fieldsList = obj.GetType().GetFields();
        foreach ( FieldInfo info in fieldsList )
        {
            sb.AppendLine( info.Name + ": " + info.GetValue( obj ) );
        }
        return sb.ToString();
    }
}
