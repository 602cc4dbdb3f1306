/*
 * Loads a scene automatically after a delay: Start launches a coroutine that waits m_WaitTime
 * seconds (2 by default), then loads a level either by sceneName or by LevelIndex.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelByWait : MonoBehaviour
{
    [SerializeField]
    private int LevelIndex;
    [SerializeField]
    private bool loadByName;
    [SerializeField]
    private float m_WaitTime = 2f;
    [SerializeField]
    private string sceneName = string.Empty;


    private void Start()
    {
        StartCoroutine( Load() );
    }

    IEnumerator Load()
    {
        yield return new WaitForSeconds( m_WaitTime );
        LoadLevel();
    }

    /// <summary>
    /// Used to load level
    /// </summary>
    void LoadLevel()
    {
        // When loadByName is set, LevelIndex is ignored; otherwise sceneName is ignored.
        if ( loadByName )
            Application.LoadLevel( sceneName );
        else
            Application.LoadLevel( LevelIndex );
    }
}
