/*
 * Forwards a string to a named method on the object with a given tag.
 */
using UnityEngine;

public class SendMessageByTag : MonoBehaviour
{
    [SerializeField]
    private string m_GoTag;

    [SerializeField]
    private string m_funcName;

    private GameObject _go;

    private void Start()
    {
        // The target is looked up once here, so it must exist by Start.
        _go = GameObject.FindGameObjectWithTag( m_GoTag );
    }

    public void OnClickString( string value )
    {
        if ( _go )
            _go.SendMessage(m_funcName , value , SendMessageOptions.DontRequireReceiver );
        else
            Debug.LogWarning(name + " sendmessage object not found with tag :" + m_GoTag );
    }
}
