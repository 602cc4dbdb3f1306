using UnityEngine;
using Privador;
/// <summary>
/// Add to User Interface character .
/// Takes care of UI character activities
/// </summary>
public class UICharacter : MonoBehaviour
{
    public Privador.GameConsts.Enums.Players playerName;
    /// <summary>
    /// set in editor
    /// </summary>
    [SerializeField]
    private SkinnedMeshRenderer[] _renderers;
    private Animator _animator;

    /// <summary>
    /// for sorting cards, so that selected can be shown accordingly
    /// </summary>
    public int indexOfChar = -1;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        // Replaces the editor-set array with every skinned renderer below, inactive ones included.
        _renderers = GetComponentsInChildren<SkinnedMeshRenderer>( true );

        // sharedMaterial is the material asset itself, so this white tint reaches every renderer
        // that uses it.
        foreach ( SkinnedMeshRenderer r in _renderers )
            r.sharedMaterial.color = new Color(1f , 1f , 1f );
    }

    /// <summary>
    /// plays idle from Hype animation
    /// </summary>
    /// <param name="val"></param>
    public void SetToIdle( bool val )
    {
        _animator.SetBool( "PlayIdle" , val );
    }

    /// <summary>
    /// enables character
    /// </summary>
    /// <param name="val"></param>
    public void EnablePlayer( bool val )
    {
        gameObject.SetActive( val );
    }
}
