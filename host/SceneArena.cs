using UnityEngine;
using UnityEngine.EventSystems;

namespace GameHostProgram
{
    /// <summary>
    /// The arenas (Basketball, BoxingRing, Dockyard share one layout): the fight's managers, the
    /// main camera with CameraManager, the intro camera rigs, the floor and the crowd. LevelManager
    /// brings in the in-game menu and the level music, PlayersList the fighters.
    /// </summary>
    public static partial class Scenes
    {
        static partial void RegisterArenas()
        {
            foreach (string arena in new[] { "Basketball", "BoxingRing", "Dockyard" })
            {
                Host.RegisterScene(arena, BuildArena);
            }
        }

        private static void BuildArena()
        {
            Build.Add<EventSystem>("EventSystem", null);
            GameObject managers = Build.Node("Managers", null);
            managers.AddComponent<LevelManager>();
            managers.AddComponent<FightManager>();
            managers.AddComponent<InputManager>();
            managers.AddComponent<DummyInputManager>();
            managers.AddComponent<LevelAudioHolder>();

            GameObject cam = Build.Node("Main Camera", null);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 1.5f, -4f);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraManager>();

            // The intro rigs: each plays its "Intro" clip once "Start" is set, then the camera moves on.
            Transform intro = Build.Node("Intro_Animation_objects", null).transform;
            IntroRig("Intro_cam1_anim", intro, 5f);
            IntroRig("Char1_intro_cam", intro, 2.5f);
            Build.Node("Char1_position", intro).transform.position = new Vector3(-1.5f, 0.15f, 1f);
            IntroRig("Char2_intro_cam", intro, 2.5f);
            Build.Node("Char2_position", intro).transform.position = new Vector3(1.5f, 0.15f, 1f);

            BoxCollider floor = Build.Add<BoxCollider>("Floor", null);
            floor.center = new Vector3(0f, -0.5f, 0f);
            floor.size = new Vector3(40f, 1f, 40f);

            // The crowd: its sound (CrowdVolumeController) and cheering people facing the camera.
            AudioSource crowdSound = Build.Add<AudioSource>("Crowd", null);
            crowdSound.clip = AudioClip.Create("Crowd", 441000, 1, 44100, false);
            crowdSound.loop = true;
            crowdSound.volume = 0.5f;
            crowdSound.gameObject.AddComponent<CrowdVolumeController>();
            RuntimeAnimatorController cheer = CrowdController();
            for (int i = 0; i < 3; i++)
            {
                GameObject fan = Build.Node("Fan" + (i + 1), crowdSound.transform);
                fan.transform.position = new Vector3(i * 2f - 2f, 0f, 6f);
                fan.AddComponent<Animator>().runtimeAnimatorController = cheer;
                fan.AddComponent<CrowdLookAt>();
            }
            BuildArenaScenery();
        }

        // Scenery and effects of the arenas, built by their own part of this class.
        static partial void BuildArenaScenery();

        private static void IntroRig(string name, Transform parent, float length)
        {
            GameObject rig = Build.Node(name, parent);
            RuntimeAnimatorController c = new RuntimeAnimatorController(name);
            c.AddParameter("Start", AnimatorControllerParameterType.Bool);
            c.AddState("Empty", 1f, true);
            c.AddState("Intro", length);
            c.AddTransition("Empty", "Intro", 0f, null, AnimatorCondition.If("Start"));
            c.AddTransition("Intro", "Empty", 0f, null, AnimatorCondition.IfNot("Start"));
            rig.AddComponent<Animator>().runtimeAnimatorController = c;
            Build.Node("Camera", rig.transform).AddComponent<Camera>().enabled = false;
        }

        /// <summary>
        /// Idle (CrowdIdle asks for an action now and then) and the Action sub-machine (CrowdAnimState
        /// picks one of three and ends it after a while).
        /// </summary>
        private static RuntimeAnimatorController CrowdController()
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController("Crowd");
            c.AddParameter("DoAction", AnimatorControllerParameterType.Bool);
            c.AddParameter("Action", AnimatorControllerParameterType.Int);
            c.AddState("Idle", 1f, true, null, typeof(CrowdIdle));
            RuntimeAnimatorController.Machine action = c.AddMachine("Action", typeof(CrowdAnimState));
            for (int i = 0; i < 3; i++)
            {
                c.AddState("Action.Cheer" + i, 1f, true);
                action.AddEntryTransition("Action.Cheer" + i, AnimatorCondition.Equal("Action", i));
                c.AddTransition("Action.Cheer" + i, "Idle", 0f, null, AnimatorCondition.IfNot("DoAction"));
            }
            c.AddTransition("Idle", "Action", 0f, null, AnimatorCondition.If("DoAction"));
            return c;
        }
    }
}
