/*
 * Tries smaller tools one by one. They are a skinned mesh combiner that merges parts and packs
 * their textures into an atlas, and UI helpers for button colour, swipes by screen half and button
 * cool-downs. Debug key handlers on dummy animators, asset bundle loading, debug line drawing,
 * extension helpers and sprite packer data are covered too. Each test builds its objects with
 * Build, adds the component under test, advances time with Play and checks the result. Part builds
 * a three-vertex skinned part bound to chosen bones, and Dummy builds an animator on a given
 * controller.
 */
using System.Collections.Generic;
using System.Linq;
using GameHostProgram;
using Privador;
using Privador.UI;
using SimpleSpritePacker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public partial class ComponentTests
    {
        [Fact]
        public void SkinnedMeshCombinerMergesPartsIntoOneAtlasedMesh()
        {
            // The body sits at x = 2, so the world-space check below shows the merged mesh still
            // follows the bones.
            GameObject body = Build.Node("Body", null);
            body.transform.position = new Vector3(2f, 0f, 0f);
            Transform hips = Build.Node("Hips", body.transform).transform;
            Transform spine = Build.Node("Spine", hips).transform;
            // Torso weights its vertices to index 1 of its bones, spine, with a 64 pixel texture.
            // Head weights to index 0, spine, with a 32 pixel texture. Belt weights to index 0,
            // hips, with no texture.
            Part("Torso", body, Vector3.zero, new[] { hips, spine }, 1, 64);
            Part("Head", body, new Vector3(0f, 1.5f, 0f), new[] { spine }, 0, 32);
            // A part without a texture takes a rect of its own too.
            Part("Belt", body, Vector3.zero, new[] { hips }, 0, 0);
            body.AddComponent<SkinnedMeshCombiner>();

            // The combine has run within the first tenth of a second.
            Play("wait 0.1");

            SkinnedMeshRenderer merged = body.GetComponent<SkinnedMeshRenderer>();
            Mesh mesh = merged.sharedMesh;
            // The source part objects are removed after merging.
            Assert.Null(GameObject.Find("Torso"));
            // Bone lists are joined part by part: [hips, spine] then [spine] then [hips].
            Assert.Equal(new[] { hips, spine, spine, hips }, merged.bones);
            // Each part's indices shift by the bones before it: torso 1+0 = 1, head 0+2 = 2, belt
            // 0+3 = 3.
            Assert.Equal(new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3 }, mesh.boneWeights.Select(w => w.boneIndex0));
            // Vertices 3 to 5 belong to the head. Its first vertex, local origin at part offset
            // (0, 1.5, 0), is stored in body space.
            Assert.Equal(new Vector3(0f, 1.5f, 0f), mesh.vertices[3]);
            // Skinned by its bone, the head's first vertex stands where the head was.
            Assert.Equal(new Vector3(2f, 1.5f, 0f), (spine.localToWorldMatrix * mesh.bindposes[2]).MultiplyPoint3x4(mesh.vertices[3]));
            // Within each part UV (0,0) is vertex 0 and (1,1) is vertex 2. Indices 0 and 2
            // therefore span the torso's rect and 3 and 5 the head's.
            Texture2D atlas = (Texture2D)merged.sharedMaterial.mainTexture;
            Vector2[] uv = mesh.uv;
            // Each part's 0..1 UVs now span its own texture's pixels in the atlas.
            Assert.Equal(64f, (uv[2].x - uv[0].x) * atlas.width, 3);
            Assert.Equal(32f, (uv[5].y - uv[3].y) * atlas.height, 3);
        }

        [Fact]
        public void UiHelpersColourButtonSwipeHalvesAndCoolDown()
        {
            StartToMainMenu();
            // The Store button's image is tinted grey so the click can be seen turning it white
            // again.
            Image image = GameObject.Find("Store/Image").GetComponent<Image>();
            image.color = Color.grey;
            Play("click Store");
            Assert.Equal(Color.white, image.color);

            // Player 1's models stand left of the screen's middle, player 2's right of it; a swipe
            // that is short or crosses the middle counts for neither.
            string swipes = Play("drag Akira -300\ndrag Johny 300\ndrag Akira 50\ndrag Akira 300");
            // Only the Swipe log lines are kept, trimmed and joined in order, so the assertion
            // checks both which swipes fired and their sequence.
            swipes = string.Join(",", swipes.Split('\n').Where(l => l.Contains("Swipe")).Select(l => l.Trim()));
            Assert.Equal("Left Swipe,player2 Right Swipe", swipes);

            GameObject shop = Build.Ui("ShopScreen", null);
            Button buy = Build.Button("Buy", shop.transform);
            CoolDownButton coolDown = buy.gameObject.AddComponent<CoolDownButton>();
            // The dummy screen is marked open so the button inside it can take clicks.
            shop.AddComponent<InGameDummyScreen>().IsOpen = true;
            Play("wait 0.2");
            // Click returns whether the click got through: the first is taken and an immediate
            // second one is held back by the cool-down.
            Assert.True(Host.Click("Buy"));
            Assert.False(Host.Click("Buy"));
            // With time frozen the cool-down still runs. Half a second later half a second
            // remains, so it lasts about one second of unscaled time.
            Time.timeScale = 0f;
            Play("wait 0.5");
            Assert.Equal(0.5f, UIHelper.Instance.GetTimeLeft(coolDown), 1);
            // At about 1.1 seconds after the first click the button accepts again.
            Play("wait 0.6");
            Assert.True(Host.Click("Buy"));
        }

        [Fact]
        public void DebugKeysDriveDummyFighters()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController("Dummy");
            controller.AddParameter("AttackIndex", AnimatorControllerParameterType.Int);
            controller.AddParameter("Walking", AnimatorControllerParameterType.Bool);
            controller.AddParameter("Attack", AnimatorControllerParameterType.Trigger);
            // AttackID starts at 5, so the later reads of 0 and 1 show the keys wrote it.
            controller.AddParameter("AttackID", AnimatorControllerParameterType.Int, 5);
            controller.AddState("Idle", 1f, true);

            // Three dummies share the controller: one for combat, one grappler tagged Player1 at x
            // = 2, and a victim inside a rig that the grapple moves.
            Animator combat = Dummy("CombatDummy", null, controller);
            combat.gameObject.AddComponent<DummyCombatTester>();
            Animator grappler = Dummy("Player1", null, controller);
            grappler.tag = "Player1";
            grappler.transform.position = new Vector3(2f, 0f, 0f);
            grappler.gameObject.AddComponent<DummyGrappleTest>().playerType = GameConsts.Enums.PlayerType.Player1;
            GameObject rig = Build.Node("VictimRig", null);
            Animator victim = Dummy("Victim", rig.transform, controller);
            victim.gameObject.AddComponent<DummyGrappleTest>().playerType = GameConsts.Enums.PlayerType.Player2;
            GameObject fighter = Build.Node("Fighter", null);
            // The fighter's own movement is the fight's; here only the speed the keys hand it.
            PlayerController mover = fighter.AddComponent<PlayerController>();
            mover.enabled = false;
            Animator model = Dummy("Model", fighter.transform, controller);
            TempPlayerInput input = model.gameObject.AddComponent<TempPlayerInput>();
            // The input reads this joint when P logs the leg position.
            input.R_Leg_Bone = Build.Node("R_Leg_Joint", model.transform).transform;

            // Z sets attack index 1 on the combat dummy and AttackID 0 on the model. X keeps the
            // index at 1, sets AttackID to 1 and must not log index 4.
            Assert.Contains("Attack Index Set 1", Play("key Z\nwait 0.05"));
            Assert.Equal(0, model.GetInteger("AttackID"));
            Assert.DoesNotContain("Attack Index Set 4", Play("key X\nwait 0.05"));
            Assert.Equal(1, combat.GetInteger("AttackIndex"));
            Assert.Equal(1, model.GetInteger("AttackID"));

            // D sets Walking and hands the mover a speed of 5; P logs the leg joint and sets the
            // speed back to 0.
            Play("key D\nwait 0.03");
            Assert.True(model.GetBool("Walking"));
            Assert.Equal(5f, mover.m_MoveSpeed);
            Assert.Contains("Position of R_Leg_Joint", Play("key P\nwait 0.03"));
            Assert.Equal(0f, mover.m_MoveSpeed);

            // G grapples: the victim's animator slows to 0.2 and the rig is placed near (3.15, 0,
            // -0.25), 1.15 along x from the grappler.
            Play("key G\nwait 0.6");
            Assert.Equal(0.2f, victim.speed);
            Assert.True(Vector3.Distance(new Vector3(3.15f, 0f, -0.25f), rig.transform.position) < 0.01f);

            // S sets the global time scale to 0.2.
            Play("key S\nwait 0.05");
            Assert.Equal(0.2f, Time.timeScale);
        }

        [Fact]
        public void BundlesLoadFromTextAssetAndServerAndDebugDrawDrawsShapes()
        {
            Build.Add<LocalAssetBundleTest>("LocalBundle", null).fileAsText = new TextAsset("stand-in asset bundle: local");
            Build.Add<AssetBundleLoader>("BundleLoader", null);
            // Within 0.2 seconds the log reports the scene as available, version 4 of the
            // warehouse link is cached and no error was raised.
            Assert.Contains("[ASSET BUNDLE MSG] - Scene is available", Play("wait 0.2"));
            Assert.True(Caching.IsVersionCached(AssetBundleLoader.wareHouseURL, 4));
            Assert.Equal(0, Host.ErrorCount);

            // A box has 12 edges, four each along x, y and z, so a 2 by 4 by 6 box yields exactly
            // the lengths 2, 4 and 6.
            DebugDraw.DrawBound(new Bounds(Vector3.one, new Vector3(2f, 4f, 6f)), Color.red);
            Assert.Equal(12, Host.DrawnLines.Count);
            Assert.Equal(new[] { 2f, 4f, 6f }, Host.DrawnLines.Select(l => Vector3.Distance(l[0], l[1])).Distinct().OrderBy(d => d));

            Host.DrawnLines.Clear();
            // Eight segments give 8 or 9 lines. Every end point lies 2 from the centre in the
            // plane z = 1, and the last ends where the first began, closing the circle.
            DebugDraw.DrawCircle(Vector3.one, 2f, Vector3.forward, 8, Color.green);
            Assert.InRange(Host.DrawnLines.Count, 8, 9);
            Assert.All(Host.DrawnLines, l => Assert.Equal(2f, Vector3.Distance(Vector3.one, l[1]), 3));
            Assert.All(Host.DrawnLines, l => Assert.Equal(0f, l[1].z - 1f, 3));
            Assert.Equal(Host.DrawnLines[0][0], Host.DrawnLines.Last()[1]);
        }

        [Fact]
        public void CodeHelpersAndSpritePackerData()
        {
            // ToDict reads the array as key, value pairs; a lone key without a value gives an
            // empty dictionary.
            Assert.Equal("1", new[] { "level", "1" }.ToDict()["level"]);
            Assert.Empty(new[] { "level" }.ToDict());
            // ToInt falls back to the given default when the text does not parse.
            Assert.Equal(7, "abc".ToInt(7));
            Assert.True("True".ToBool(false));
            Assert.Equal(3, GameConsts.Enums.Scenes.MainMenu.ToInt());
            // AddElementIf with false skips the 6, so only 5 and 7 are listed.
            Assert.Equal("List:System.Int32,Count :2\n0:5\n1:7\n", new List<int>().AddElement(5).AddElementIf(false, 6).AddElementRange(new[] { 7 }).ToText());
            Assert.Equal("Count:1\nKey = a, Value = 1\n", new Dictionary<string, int> { { "a", 1 } }.ToText());

            GameObject rack = Build.Node("Rack", null);
            Build.Node("Bulb", Build.Node("Socket", rack.transform).transform).AddComponent<Light>();
            // Lamp is inactive, so the lookups below must find inactive children by tag.
            GameObject lamp = Build.Inactive(Build.Node("Lamp", rack.transform));
            lamp.tag = "Lamp";
            lamp.AddComponent<Light>();
            Assert.Same(lamp.GetComponent<Light>(), rack.FindComponentInChildWithTag<Light>("Lamp"));
            Assert.Equal(new[] { lamp }, rack.FindInChildWithTag("Lamp"));
            // The bulb is two levels down, under Socket, so the search by name is recursive.
            Assert.Equal("Bulb", rack.FindInChildren("Bulb").name);
            Assert.Same(lamp.GetComponent<Light>(), rack.FindComponentsInChildren<Light>("Lamp"));

            // Two regions split by a black column; the right one holds a grey pixel.
            Color k = Color.black, w = Color.white;
            // SetPixels fills row by row from the bottom: row 0 is white, white, black, grey and
            // row 1 is white, white, black, white.
            Texture2D tex = new Texture2D(4, 2);
            tex.SetPixels(new[] { w, w, k, Color.grey, w, w, k, w });
            // The area fill from (0,0) turns the four connected white pixels left of the black
            // column red. The border fill from (3,1) paints the right column blue up to the black
            // border, grey pixel included.
            tex.FloodFillArea(0, 0, Color.red);
            tex.FloodFillBorder(3, 1, Color.blue, k);
            Assert.Equal(new[] { Color.red, Color.red, k, Color.blue, Color.red, Color.red, k, Color.blue }, tex.GetPixels());

            Texture2D sheet = new Texture2D(64, 32) { name = "walk" };
            Sprite icon = Sprite.Create(sheet, new Rect(0f, 0f, 16f, 16f), Vector2.zero);
            icon.name = "idle";
            // With only a texture the name is the texture's, walk; with a target sprite it is the
            // sprite's, idle. Sorting orders by that name.
            SPSpriteInfo fromTexture = new SPSpriteInfo { source = sheet };
            SPSpriteInfo packed = new SPSpriteInfo { source = sheet, targetSprite = icon };
            List<SPSpriteInfo> infos = new List<SPSpriteInfo> { fromTexture, packed };
            infos.Sort();
            Assert.Equal(new[] { "idle", "walk" }, infos.Select(i => i.name));
            // A texture's size is its pixel size, 64 by 32, and a sprite's is its rect, 16 by 16.
            Assert.Equal(new Vector2(64f, 32f), fromTexture.sizeForComparison);
            Assert.Equal(new Vector2(16f, 16f), new SPSpriteInfo { source = icon }.sizeForComparison);
            SPAction add = new SPAction { actionType = SPAction.ActionType.Sprite_Remove, resource = sheet, spriteInfo = packed };
            Assert.Contains("actionType: Sprite_Remove", add.FieldsList());
        }

        /// <summary>
        /// Every part gets the same three vertices, with UVs (0,0), (1,0) and (1,1), all fully
        /// weighted to one bone index. A size of 0 leaves the material without a texture.
        /// </summary>
        private static void Part(string name, GameObject body, Vector3 at, Transform[] bones, int bone, int size)
        {
            SkinnedMeshRenderer part = Build.Add<SkinnedMeshRenderer>(name, body.transform);
            part.transform.localPosition = at;
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
            mesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.one };
            mesh.boneWeights = Enumerable.Repeat(new BoneWeight { boneIndex0 = bone, weight0 = 1f }, 3).ToArray();
            part.sharedMesh = mesh;
            part.bones = bones;
            part.sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = size > 0 ? new Texture2D(size, size) : null };
        }

        private static Animator Dummy(string name, Transform parent, RuntimeAnimatorController controller)
        {
            Animator animator = Build.Node(name, parent).AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }
    }
}
