/*
 * Each test builds the objects a component reads: a tagged main camera, box-collider walls with a
 * MaterialHolder, animators with an intro sub-machine, or a registered scene. Tests that roll dice
 * seed UnityEngine.Random first. Time is stepped with Play before transforms, materials, animator
 * values or the loaded level are checked. MainCamera and Wall build the camera and walls, and Set
 * writes a field by reflection, including non-public ones.
 */
using System.Reflection;
using GameHostProgram;
using Privador;
using UnitySampleAssets.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The scenery, camera, splash and helper components, each run from its own start on the objects
    /// its code expects.
    /// </summary>
    public partial class ComponentTests : GameTest
    {
        [Fact]
        public void SplashTitleFadedOutLoadsMainMenuThroughLoading()
        {
            GameHost.Start();
            // The splash logs the title at full opacity first.
            Assert.Contains("titletxt alpha val 1", Play("wait 0.5"));

            // The splash clip's last key: the title fully transparent.
            GameObject.Find("BrothersTitle").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            // With the title faded out, the splash moves to the Loading scene with MainMenu as its
            // target, reached within 5.2 more seconds.
            Play("wait 0.5");
            Assert.Equal("Loading", Application.loadedLevelName);
            Assert.Equal(GameConsts.Enums.Scenes.MainMenu, GameManager.Instance.SceneToLoad);

            Play("wait 5.2");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void IntroMachinePicksOneOfFiveIntrosAndClearsFinisher()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController("Fighter");
            controller.AddParameter("FinisherMove", AnimatorControllerParameterType.Bool, true);
            controller.AddParameter("IntroIndex", AnimatorControllerParameterType.Int);
            // The Intro sub-machine carries the IntroStateMachine behaviour and five states,
            // Intro0 to Intro4, each entered when IntroIndex equals its number.
            RuntimeAnimatorController.Machine intro = controller.AddMachine("Intro", typeof(IntroStateMachine));
            for (int i = 0; i < 5; i++)
            {
                controller.AddState("Intro.Intro" + i, 2f);
                intro.AddEntryTransition("Intro.Intro" + i, AnimatorCondition.Equal("IntroIndex", i));
            }
            controller.DefaultState = "Intro";
            // A fixed seed makes the rolled intro index repeatable.
            UnityEngine.Random.InitState(5);
            Animator fighter = new GameObject("Fighter").AddComponent<Animator>();
            fighter.runtimeAnimatorController = controller;

            Play("wait 0.1");

            int index = fighter.GetInteger("IntroIndex");
            Assert.InRange(index, 1, 4);
            // The current state must match the rolled index, and entering the machine must have
            // turned FinisherMove off.
            Assert.True(fighter.GetCurrentAnimatorStateInfo(0).IsName("Intro" + index));
            Assert.False(fighter.GetBool("FinisherMove"));
        }

        [Fact]
        public void SceneHelpersForwardByTagDestroyOnTimeAndLoadAfterWait()
        {
            // Captured from inside the scene builder so the test can call it once the scene has
            // loaded.
            SendMessageByTag sender = null;
            Host.RegisterScene("Props", () =>
            {
                Build.Add<DontDestroyOnLoad>("Keeper", null);
                Build.Add<TimedObjectDestructor>("Spark", null).delay = 1f;
                // LevelIndex is set by reflection.
                Set(Build.Add<LoadLevelByWait>("Loader", null), "LevelIndex", 2);
                GameObject stat = Build.Node("Stat", null);
                stat.tag = "PlayerStat";
                stat.AddComponent<PlayerPropery>();
                Build.Text("Val", stat.transform);
                sender = Build.Add<SendMessageByTag>("Sender", null);
                Set(sender, "m_GoTag", "PlayerStat");
                Set(sender, "m_funcName", "SetPropertyVal");
            });
            Host.LoadScene("Props");

            // The text reaches SetPropertyVal on each object tagged PlayerStat, which writes it
            // into the Val text.
            sender.OnClickString("42");
            Assert.Equal("42", GameObject.Find("Val").GetComponent<Text>().text);

            // After 1.1 seconds the one-second Spark is gone but the loader has not yet switched
            // levels.
            Play("wait 1.1");
            Assert.Null(GameObject.Find("Spark"));
            Assert.Equal("Props", Application.loadedLevelName);

            // After another second the loader's level, Loading, is up. Only the object marked
            // DontDestroyOnLoad survived it.
            Play("wait 1");
            Assert.Equal("Loading", Application.loadedLevelName);
            Assert.NotNull(GameObject.Find("Keeper"));
            Assert.Null(GameObject.Find("Sender"));
        }

        [Fact]
        public void HitShakesCameraAndSceneryInFrontTurnsTransparent()
        {
            // A fixed seed makes the shake offsets repeatable.
            UnityEngine.Random.InitState(1);
            GameObject cam = MainCamera(Vector3.zero);
            cam.AddComponent<CameraManager>();
            Material normal = new Material(Shader.Find("Diffuse"));
            Material glass = new Material(Shader.Find("Transparent/Diffuse"));
            MeshRenderer wall = Wall("Wall", new Vector3(0f, 0f, 1f), normal, glass);
            MeshRenderer beam = Wall("Beam", new Vector3(0.8f, 0f, 1f), normal, glass);
            // Farther along the ray, a crate with nothing to fade leaves the wall faded.
            Build.Node("Crate", null).AddComponent<BoxCollider>().transform.position = new Vector3(0f, 0f, 1.6f);

            // The camera is at the origin and both boxes are in front of it, so within 0.1 seconds
            // both use the transparent material. No Rigidbody is added for this.
            Play("wait 0.1");
            Assert.Same(glass, wall.sharedMaterial);
            Assert.Same(glass, beam.sharedMaterial);
            Assert.Null(wall.GetComponent<Rigidbody>());

            // Moving the wall to z = 5 must bring both objects back to their normal material.
            wall.transform.position = new Vector3(0f, 0f, 5f);
            Play("wait 0.1");
            Assert.Same(normal, wall.sharedMaterial);
            Assert.Same(normal, beam.sharedMaterial);

            // What HitRecognizer does on a hit.
            CameraShake shake = GlobalHelper.GetOrAddComponent<CameraShake>(Camera.main.transform);
            // The shake moves the camera at once and returns it to the origin within 0.2 seconds.
            shake.Shake(0.05f, 0.05f);
            Assert.NotEqual(Vector3.zero, cam.transform.position);
            Play("wait 0.2");
            Assert.Equal(Vector3.zero, cam.transform.position);
            // Two hits in quick succession: the camera still comes back.
            shake.Shake(0.05f, 0.1f);
            Play("wait 0.05");
            shake.Shake(0.05f, 0.1f);
            Play("wait 0.3");
            Assert.Equal((Vector3.zero, Quaternion.identity), (cam.transform.position, cam.transform.rotation));
        }

        [Fact]
        public void SceneryFlickersSpinsFollowsAndCrowdFacesCamera()
        {
            // Seed 3 fixes the flicker timing checked below: on at 0.5 seconds, off at 1 and on
            // again at 2.
            UnityEngine.Random.InitState(3);
            GameObject cam = MainCamera(new Vector3(0f, 0f, 10f));
            FlickerLight lamp = Build.Add<FlickerLight>("Lamp", null);
            lamp.gameObject.AddComponent<Light>();
            Spin fan = Build.Add<Spin>("Fan", null);
            fan.direction = Vector3.up;
            fan.speed = 2f;
            FollowTarget spot = Build.Add<FollowTarget>("Spot", null);
            spot.target = cam.transform;
            GameObject crowd = Build.Node("Crowd", null);
            crowd.transform.position = new Vector3(10f, 0f, 10f);
            Animator cheer = crowd.AddComponent<Animator>();
            crowd.AddComponent<CrowdLookAt>();

            Play("wait 0.5");
            Assert.True(lamp.gameObject.activeSelf);
            Assert.True(Vector3.Distance(Vector3.forward, lamp.transform.forward) < 0.001f);
            // The spot follows the camera at (0, 0, 10) with 7.5 added upward.
            Assert.Equal(new Vector3(0f, 7.5f, 10f), spot.transform.position);
            Play("wait 0.5");
            Assert.False(lamp.gameObject.activeSelf);
            Play("wait 1");
            Assert.True(lamp.gameObject.activeSelf);

            // The fan turns 2 degrees about y per frame, so its yaw equals twice the frame count.
            Assert.Equal(2f * Time.frameCount, fan.transform.eulerAngles.y, 2);
            // From (10, 0, 10) toward the camera at (0, 0, 10) the direction is (-10, 0, 0), so
            // the crowd faces left.
            Assert.True(Vector3.Distance(Vector3.left, crowd.transform.forward) < 0.01f);
            // Pausing the game must stop the crowd animator.
            GameManager.Instance.Pause(true);
            Play("wait 0.1");
            Assert.Equal(0f, cheer.speed);
        }

        private static GameObject MainCamera(Vector3 at)
        {
            GameObject cam = Build.Node("Main Camera", null);
            // The tag lets Camera.main find this camera.
            cam.tag = "MainCamera";
            cam.transform.position = at;
            cam.AddComponent<Camera>();
            return cam;
        }

        private static MeshRenderer Wall(string name, Vector3 at, Material normal, Material glass)
        {
            GameObject go = Build.Node(name, null);
            go.transform.position = at;
            go.AddComponent<BoxCollider>();
            MeshRenderer r = go.AddComponent<MeshRenderer>();
            r.sharedMaterial = normal;
            // The holder gives the camera code the normal and see-through materials to swap
            // between.
            MaterialHolder holder = go.AddComponent<MaterialHolder>();
            holder.normal = normal;
            holder.transparent = glass;
            return r;
        }

        private static void Set(object target, string field, object value)
        {
            // GetField returns null for a missing name, so a mistyped field throws here.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
