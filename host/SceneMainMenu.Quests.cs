using Privador;

namespace GameHostProgram
{
    public static partial class MainMenuScene
    {
        // The quest manager, kept across scenes from the first menu; the current quest is entry 0 of
        // the server's list.
        static partial void BuildQuests()
        {
            GameHostProgram.Build.Add<QuestManager>("QuestManager", null).currnetQuestID = 0;
        }
    }
}
