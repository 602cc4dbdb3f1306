/*
 * Builds the result screen's progress panel and the canvas's quest message for BuildInGameMenu,
 * which passes in the canvas root and the result screen. Each ability bar is registered in the
 * group's list in Attack, Health, Special order.
 */
using UnityEngine;
using Abilities = Privador.GameConsts.Enums.PlayerAbilities;

namespace GameHostProgram
{
    public static partial class Prefabs
    {
        static partial void BuildProgress(Transform canvas, Transform gameOver);

        // The result screen's player level and ability bars (listed in the group, as the scene holds
        // them), and the canvas's quest message, which opens through IsOpen.
        static partial void BuildProgress(Transform canvas, Transform gameOver)
        {
            // The group's own object holds the PlayerLevel text, and each bar is a child named
            // after its ability, holding LevelNo, CurrentVal and Filler.
            AbilityGroupUI group = Build.Ui("Abilities", gameOver).AddComponent<AbilityGroupUI>();
            group.playerLevelText = Build.Text("PlayerLevel", group.transform);
            foreach (Abilities ability in new[] { Abilities.Attack, Abilities.Health, Abilities.Special })
            {
                GameObject bar = Build.Ui(ability.ToString(), group.transform);
                Build.Text("LevelNo", bar.transform);
                Build.Text("CurrentVal", bar.transform);
                Build.Image("Filler", bar.transform);
                AbilityUIElement element = bar.AddComponent<AbilityUIElement>();
                element.abiltyType = ability;
                group.abilityUIs.Add(element);
            }

            GameObject quest = Build.Ui("QuestComplete", canvas);
            Build.Text("QuestText", quest.transform);
            quest.AddComponent<Animator>().runtimeAnimatorController = Resources.Load("Animations/DefaultUIScreenAnimator") as RuntimeAnimatorController;
            quest.AddComponent<QuestCompleteUI>();
        }
    }
}
