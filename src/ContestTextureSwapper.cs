/*
 * Finds the body and hair renderers among its children by name. Each frame, until both contest
 * textures are available, it copies whichever ones the leaderboard manager already holds onto
 * those renderers' materials.
 */
using UnityEngine;

/// <summary>
/// Applies the contest body and hair textures once, on the first Update after both have arrived.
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
        if(!_isTextureModified)
        {
            if(LeaderboardContestManager.Instance.bodyTex != null)
            {
                if(bodyRenderer != null)
                {
                    // Writing through .material gives this renderer its own material instance, so
                    // other objects sharing the asset keep their texture.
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
            // Polling stops only when both textures are present. If just one has arrived, it is
            // assigned again every frame until the other shows up.
            _isTextureModified = LeaderboardContestManager.Instance.bodyTex != null && LeaderboardContestManager.Instance.hairTex != null;
        }
    }

}
