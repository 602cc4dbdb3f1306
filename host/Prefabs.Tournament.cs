using UnityEngine;

namespace GameHostProgram
{
    public static partial class Prefabs
    {
        // The fixture's slots, one per opponent in match order: frame, defeat marker, icon and name.
        static void BuildFixtureSlots(Transform fixture)
        {
            for (int i = 1; i <= 3; i++)
            {
                Transform slot = Build.Ui("Opponent" + i, fixture).transform;
                Build.Image("Frame", slot);
                Build.Inactive(Build.Image("DefeatImg", slot).gameObject);
                Build.Image("P_Icon", slot);
                Build.Text("P_name", slot);
                slot.gameObject.AddComponent<DMPlayerUI>();
            }
        }
    }
}
