using UnityEngine;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// TransformExtenstions.cs
/// Use this to find child object in hierarchy
/// 
/// </summary>
public static class TransformExtenstions
{

	/// <summary>
	/// Checks direct children only; the first tagged child decides, so this returns null if that
	/// child has no T, even when a later one has.
	/// </summary>
	public static T FindComponentInChildWithTag< T >( this GameObject parent , string tag ) where T : Component {
		Transform t = parent.transform ;
		foreach(Transform tr in t) {
			if(tr.tag == tag)
			{
				return tr.GetComponent<T>();
			}
		}
		return null ;
	}



    /// <summary>
    /// Direct children only; an empty list when none match.
    /// </summary>
    public static List<GameObject> FindInChildWithTag(this GameObject parent, string tag)
    {
        Transform t = parent.transform;
        List<GameObject> goList = new List<GameObject>();
        foreach (Transform tr in t)
        {
            if (tr.tag == tag)
            {
                goList.Add(tr.gameObject);
            }
        }
        return goList;
    }

	/// <summary>
	/// Finds in all the children in heirarchy with the gameobject with string name
	/// </summary>
	/// <returns>The in children.</returns>
	/// <param name="go">Go.</param>
	/// <param name="name">Name.</param>
	public static GameObject FindInChildren(this GameObject go, string name)
	{	
		// GetComponentsInChildren includes go itself and skips inactive objects, so go can match
		// its own name.
		foreach (Transform item in go.GetComponentsInChildren<Transform>())
		{
			if(item.gameObject.name == name)
			{
				return item.gameObject;
			}
		}
		return null;
	}

    /// <summary>
    /// FindComponentsInChildren
    /// </summary>
    public static T FindComponentsInChildren<T>(this GameObject aGo, string a_strGoName) where T : Component
    {
        // Passing true includes inactive objects; the first match in hierarchy order is returned.
        T targetComponent =  aGo.GetComponentsInChildren<T>(true).FirstOrDefault( item => item.gameObject.name == a_strGoName );
        if (targetComponent == null)
        {
            Debug.Log("FindComponentsInChildren::Could not find component in hierarchy name = " + a_strGoName );
        }
        return targetComponent;
    }
}
