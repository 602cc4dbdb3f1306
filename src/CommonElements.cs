/*
 * Holds scene-wide references to the player model groups and three shaders, and exposes the last
 * awakened instance. Awake replaces any shaders assigned in the inspector with ones looked up by
 * name.
 */
using UnityEngine;

public class CommonElements : MonoBehaviour {

    public GameObject player1ModelGroup;
    public GameObject player2ModelGroup;
    public GameObject deathMatchAIGroup;

    public Shader playerShader;
    public Shader sideShader;
    public Shader lockShader;

    public static CommonElements Instance { get;private set; }

    void Awake()
    {
        Instance = this;

        sideShader = Shader.Find("Mobile/VertexLit");
        playerShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
        lockShader = Shader.Find("Standard");
    }

}
