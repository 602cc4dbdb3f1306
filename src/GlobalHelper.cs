using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups and list helpers shared by the game's scripts.
/// </summary>
public static class GlobalHelper
{
    /// <summary>
    /// Deep search below parent by exact name; children are walked whether active or not.
    /// </summary>
    public static GameObject FindChildGameObject(this Transform parent, string name, bool includeInactive = false)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = FindChildGameObject(child, name, includeInactive);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        T existing = component.GetComponent<T>();
        return existing != null ? existing : component.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Shuffles the list in place.
    /// </summary>
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
