using Privador.UI;
using UnityEngine;
using B = GameHostProgram.Build;

namespace GameHostProgram
{
    public static partial class MainMenuScene
    {
        // The Tournament screen (inactive until opened) and CommonElements' death-match group: the two
        // 3-D models the camera ray picks player 1 by, "David" and "Monty", shown while the screen is.
        static partial void BuildTournament(Transform screens)
        {
            CommonElements common = GameObject.Find("CommonElements").GetComponent<CommonElements>();
            GameObject ai = B.Inactive(B.Node("DeathMatchAIGroup", common.transform));
            foreach (string name in new[] { "David", "Monty" })
            {
                GameObject model = B.Node(name, ai.transform);
                model.transform.position = new Vector3(name == "David" ? -1f : 1f, 0f, 5f);
                model.AddComponent<BoxCollider>();
                B.Add<SkinnedMeshRenderer>("Body_geo", model.transform).sharedMaterial = new Material(Shader.Find("Standard"));
            }
            common.deathMatchAIGroup = ai;

            GameObject go = B.Inactive(B.Ui("TournamentScreen", screens));
            Stats("Player1Stats", go.transform);
            Stats("Player2Stats", go.transform);
            TournamentScreen screen = go.AddComponent<TournamentScreen>();
            screen.screenID = UIEnums.UIScreenID.Tournament;
            screen.fightButton = B.Button("Fight", go.transform, "Fight");
        }
    }
}
