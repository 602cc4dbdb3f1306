using UnityEngine;
using UnityEngine.UI;
using B = GameHostProgram.Build;

namespace GameHostProgram
{
    public static partial class MainMenuScene
    {
        // The menu's systems: credits, version prompt, daily reward, contest manager, the contest's
        // message (its button, and the backdrop, text and OK button it opens) and a contest model.
        // The version check itself runs in the Splash, since VersionInfoUI reads its result in Start.
        static partial void BuildSystems(Transform canvas)
        {
            // The Arcade screen's Btn_Credits reaches this through CreditsScreen.Instance.
            CreditsScreen credits = B.Ui("CreditsScreen", canvas).AddComponent<CreditsScreen>();
            GameObject creditsObj = B.Inactive(B.Ui("CreditsObj", credits.transform));
            Credits scroller = creditsObj.AddComponent<Credits>();
            scroller.m_CreditsTextFile = Resources.Load("Credits") as TextAsset;
            scroller.m_CreditsDisplay = B.Text("CreditsText", creditsObj.transform);
            B.Button("Close", creditsObj.transform, "Close");

            VersionInfoUI version = B.Ui("VersionInfo", canvas).AddComponent<VersionInfoUI>();
            version.panel = B.Inactive(B.Ui("VersionPanel", version.transform));
            version.infoText = B.Text("InfoText", version.panel.transform);
            B.Button("Download", version.panel.transform, "Download");
            B.Inactive(B.Button("DownloadLater", version.panel.transform, "Later").gameObject);

            DailyRewardSystem daily = B.Ui("DailyRewardSystem", canvas).AddComponent<DailyRewardSystem>();
            daily.dailyRewardsObj = B.Inactive(B.Ui("DailyRewards", daily.transform));
            for (int day = 1; day <= daily.rewards.Count; day++)
            {
                B.Image("Day" + day, daily.dailyRewardsObj.transform).gameObject.AddComponent<DailyRewardIcon>();
            }
            Button claim = B.Button("Claim", daily.dailyRewardsObj.transform, "Claim");
            claim.onClick.AddListener(() => daily.OnClick(claim));

            // Kept across scenes; a copy in a reloaded menu destroys itself.
            B.Add<LeaderboardContestManager>("LeaderboardContestManager", null);
            Transform contest = B.Ui("ContestInfo", canvas).transform;
            B.Button("Btn_ContestMsg", contest, "Contest");
            B.Inactive(B.Image("ContestMsgBG", contest).gameObject);
            B.Inactive(B.Text("ContestMsgTxt", contest).gameObject);
            B.Inactive(B.Button("Btn_ContestOk", contest, "OK").gameObject);
            GameObject model = B.Node("ContestPlayer", null);
            B.Add<SkinnedMeshRenderer>("Body_geo", model.transform).sharedMaterial = new Material(Shader.Find("Standard"));
            B.Add<SkinnedMeshRenderer>("AI_hair_03", model.transform).sharedMaterial = new Material(Shader.Find("Standard"));
            model.AddComponent<ContestTextureSwapper>();
        }
    }
}
