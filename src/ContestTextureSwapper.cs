using UnityEngine;

/// <summary>
/// Applies the contest body and hair textures once, on the first Update.
/// </summary>
public class ContestTextureSwapper : MonoBehaviour {

    public Renderer bodyRenderer;
    public Renderer hairRenderer;

    private bool _isTextureModified;

	void Awake ()
    {
        bodyRenderer = GlobalHelper.FindChildGameObject(transform, "Body_geo").GetComponent<Renderer>();
        hairRenderer = GlobalHelper.FindChildGameObject(transform, "AI_hair_03").GetComponent<Renderer>();
    }

    void Update()
    {
        // The flag is set even when a texture is still null, so a texture that arrives later is
        // never applied.
        if(!_isTextureModified)
        {
            if(LeaderboardContestManager.Instance.bodyTex != null)
            {
                if(bodyRenderer != null)
                {
                    bodyRenderer.material.mainTexture = LeaderboardContestManager.Instance.bodyTex;
                }
            }

            if(LeaderboardContestManager.Instance.hairTex != null)
            {
                if(hairRenderer != null)
                {
                    hairRenderer.material.mainTexture = LeaderboardContestManager.Instance.hairTex;
                }
            }
            _isTextureModified = true;
        }
    }

}
