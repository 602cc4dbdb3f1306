/*
 * Registers the fight's prefab builders under their resource paths. Each of five fighters gets its
 * own animator controller from FighterController, built once and shared by every copy of that
 * prefab, while BuildFighter lays out the body, colliders and attack bones. BuildInGameMenu
 * assembles the fight canvas and calls BuildHud, BuildProgress and the special-move builders for
 * their parts. The Attacks array feeds both the controller's attack states and PlayerCombat's
 * list, so both name the same six moves in the same order.
 */
using Privador;
using Privador.UI;
using UnityEngine;
using UnityEngine.UI;
using static Privador.GameConsts.Enums;

namespace GameHostProgram
{
    /// <summary>
    /// The fight's prefabs: the five fighters with their animator sets, the in-game menu (HUD,
    /// pause, result and fixture screens), the level music and the hit particles.
    /// </summary>
    public static partial class Prefabs
    {
        /// <summary>
        /// Order matters: the first three are the light chain with AttackIndex 1-3, the last three
        /// the heavy chain with 4-6, and FighterController's index arithmetic splits them at three.
        /// </summary>
        static readonly string[] Attacks = { "LightAttack1", "LightAttack2", "LightAttack3", "HeavyAttack1", "HeavyAttack2", "HeavyAttack3" };

        // Attack bones: name, local position (x, y, forward) and trigger radius.
        static readonly (string name, Vector3 pos, float radius)[] Bones =
        {
            ("R_Wrist", new Vector3(0.1f, 1.35f, 0.85f), 0.2f), ("L_Wrist", new Vector3(-0.1f, 1.35f, 0.85f), 0.2f),
            ("R_Elbow", new Vector3(0.1f, 1.3f, 0.75f), 0.2f), ("L_Elbow", new Vector3(-0.1f, 1.3f, 0.75f), 0.2f),
            ("R_Knee", new Vector3(0.1f, 0.7f, 0.95f), 0.25f), ("L_Knee", new Vector3(-0.1f, 0.7f, 0.95f), 0.25f),
            ("R_Ankle", new Vector3(0.1f, 0.6f, 1.15f), 0.25f), ("L_Ankle", new Vector3(-0.1f, 0.6f, 1.15f), 0.25f)
        };

        static partial void RegisterFight()
        {
            // Position in this array picks the animator set: Akira gets Set_01, Ghodpade Set_05.
            string[] fighters = { "Akira", "Johny", "Ismail", "Ganpat", "Ghodpade" };
            for (int i = 0; i < fighters.Length; i++)
            {
                RuntimeAnimatorController controller = FighterController("Set_0" + (i + 1));
                // The controller is declared inside the loop, so each lambda captures its own
                // fighter's controller rather than the last one made.
                Host.RegisterPrefab("Players/" + fighters[i], root => BuildFighter(root, controller));
            }
            Host.RegisterPrefab("UI/InGameMenu", BuildInGameMenu);
            // A mono clip of 441000 samples at 44100 Hz, which comes to ten seconds.
            Host.RegisterPrefab("Audio/LevelAudio", root => root.AddComponent<LevelAudio>().m_BGMusic = AudioClip.Create("BGMusic", 441000, 1, 44100, false));
            foreach (string particle in new[] { "Hit_1", "Hit_2", "Punch4_fx" })
            {
                Host.RegisterPrefab("Particles/" + particle, root => root.AddComponent<TimedObjectDestructor>().delay = 1f);
            }
        }

        /// <summary>
        /// Idle, the intro sub-machine, the six attacks (combos by AttackIndex), hit reactions,
        /// block and death, with every parameter the scripts set.
        /// </summary>
        static RuntimeAnimatorController FighterController(string name)
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController(name);
            // The states and transitions below test IntroAnim, IntroIndex, AttackIndex,
            // IsHeavyAttack, Block, BlockNow, Death and GotHit from these lists, each declared
            // with the type its conditions compare against.
            foreach (string p in new[] { "IntroAnim", "IsHeavyAttack", "Block", "IsVictim", "DeadIdle", "FinisherMove", "Death", "TakeStep" })
            {
                c.AddParameter(p, AnimatorControllerParameterType.Bool);
            }
            foreach (string p in new[] { "Speed", "Direction", "HitPart" })
            {
                c.AddParameter(p, AnimatorControllerParameterType.Float);
            }
            foreach (string p in new[] { "AttackIndex", "IntroIndex", "FinisherID", "SpecialMoveId" })
            {
                c.AddParameter(p, AnimatorControllerParameterType.Int);
            }
            foreach (string p in new[] { "GotHit", "BlockNow", "Grapple" })
            {
                c.AddParameter(p, AnimatorControllerParameterType.Trigger);
            }
            // Idle is the default state and the hub that the intro, attack, block and finisher
            // transitions leave from.
            c.AddState("Idle", 1f, true, null, typeof(IdleBehaviour));
            RuntimeAnimatorController.Machine intro = c.AddMachine("Intro", typeof(IntroStateMachine));
            for (int i = 0; i < 5; i++)
            {
                c.AddState("Intro.Intro" + i, 2f, true);
                // IntroIndex 0 to 4 picks the intro entered; for example IntroIndex 3 enters
                // Intro.Intro3.
                intro.AddEntryTransition("Intro.Intro" + i, AnimatorCondition.Equal("IntroIndex", i));
                // Each intro stays until IntroAnim goes false, then drops straight back to Idle.
                c.AddTransition("Intro.Intro" + i, "Idle", 0f, null, AnimatorCondition.IfNot("IntroAnim"));
            }
            c.AddTransition("Idle", "Intro", 0f, null, AnimatorCondition.If("IntroAnim"));

            for (int i = 0; i < Attacks.Length; i++)
            {
                // The first three states go under LightAttacks with length 0.8 and the last three
                // under HeavyAttacks with 1.1, all given "Attack" and AttackState; the transitions
                // below reach them by their bare names.
                c.AddState((i < 3 ? "LightAttacks." : "HeavyAttacks.") + Attacks[i], i < 3 ? 0.8f : 1.1f, false, "Attack", typeof(AttackState));
            }
            // From Idle only the first move of a chain can start: AttackIndex 1 opens the light
            // chain and 4 the heavy one.
            c.AddTransition("Idle", "LightAttack1", 0f, null, AnimatorCondition.Equal("AttackIndex", 1));
            c.AddTransition("Idle", "HeavyAttack1", 0f, null, AnimatorCondition.Equal("AttackIndex", 4));
            // A combo goes on by the AttackIndex the input window set: light 1-3, heavy 4-6.
            for (int i = 0; i < Attacks.Length; i++)
            {
                // Light moves cycle 0→1→2→0 and heavy ones 3→4→5→3; for example i = 5 gives 3 + (5
                // - 2) % 3 = 3, so HeavyAttack3 leads back to HeavyAttack1 when AttackIndex is 4.
                int next = i < 3 ? (i + 1) % 3 : 3 + (i - 2) % 3;
                c.AddTransition(Attacks[i], Attacks[next], 0f, 0.65f, AnimatorCondition.Equal("AttackIndex", next + 1));
                // A light move can switch to HeavyAttack1 when AttackIndex is 4, and a heavy move
                // to LightAttack1 when it is 1.
                c.AddTransition(Attacks[i], i < 3 ? "HeavyAttack1" : "LightAttack1", 0f, 0.65f, AnimatorCondition.Equal("AttackIndex", i < 3 ? 4 : 1));
                // The only attack transition without a condition; it carries 1 where the combo
                // links above carry 0.65.
                c.AddTransition(Attacks[i], "Idle", 0f, 1f);
            }

            RuntimeAnimatorController.Machine hit = c.AddMachine("GetHit", typeof(GetHitState));
            foreach (string reaction in new[] { "Light", "Heavy" })
            {
                c.AddState("GetHit." + reaction, 0.6f);
                c.AddTransition("GetHit." + reaction, "Idle", 0f, 1f);
            }
            // IsHeavyAttack picks the heavy reaction on entry; otherwise the machine falls to its
            // default, GetHit.Light.
            hit.AddEntryTransition("GetHit.Heavy", AnimatorCondition.If("IsHeavyAttack"));
            hit.DefaultState = "GetHit.Light";

            c.AddState("Block", 1f, true);
            c.AddState("BlockHit", 0.4f);
            // Blocking is held by the Block bool: BlockNow plays a short BlockHit that returns to
            // Block, and clearing Block leaves either state for Idle.
            c.AddTransition("Idle", "Block", 0f, null, AnimatorCondition.If("Block"));
            c.AddTransition("Block", "BlockHit", 0f, null, AnimatorCondition.If("BlockNow"));
            c.AddTransition("BlockHit", "Block", 0f, 1f);
            c.AddTransition("Block", "Idle", 0f, null, AnimatorCondition.IfNot("Block"));
            c.AddTransition("BlockHit", "Idle", 0f, null, AnimatorCondition.IfNot("Block"));

            c.AddState("Death", 1.5f);
            // With no source state named, the Death bool alone decides entry to Death.
            c.AddTransition(null, "Death", 0f, null, AnimatorCondition.If("Death"));
            // GotHit is ignored while Death is set, and CanTransitionToSelf lets a new hit restart
            // GetHit while the fighter is still in it.
            c.AddTransition(null, "GetHit", 0f, null, AnimatorCondition.If("GotHit"), AnimatorCondition.IfNot("Death")).CanTransitionToSelf = true;
            // The special and finisher states are added before DefaultState is set and use Idle as
            // their return point.
            AddSpecialStates(c);
            c.DefaultState = "Idle";
            return c;
        }

        /// <summary>
        /// Player (with its required parts), animator, CharacterController and PlayerCombat's attack
        /// list on the root; the model with both outfits, the "Spine" body collider that takes hits
        /// and the attack bones' triggers; the blob shadow.
        /// </summary>
        static void BuildFighter(GameObject root, RuntimeAnimatorController controller)
        {
            root.AddComponent<Animator>().runtimeAnimatorController = controller;
            CharacterController body = root.AddComponent<CharacterController>();
            // A centre at half the 1.8 height puts the capsule's base at the root's origin: 0.9 -
            // 0.9 = 0.
            body.center = new Vector3(0f, 0.9f, 0f);
            body.height = 1.8f;
            body.radius = 0.3f;
            root.AddComponent<Player>();
            // This method never adds a PlayerAnimController; it is read back from the required
            // parts that adding Player brings, so this line has to follow that one.
            root.GetComponent<PlayerAnimController>().animatorSpeed = 1f;
            PlayerCombat combat = root.AddComponent<PlayerCombat>();
            // One entry per attack state name, taken from the same Attacks array and in the same
            // order.
            foreach (string attack in Attacks)
            {
                combat.combatStates.Add(new PlayerCombat.CombatAnimState { name = attack });
            }

            Transform model = Build.Node("Model", root.transform).transform;
            Material skin = new Material(Shader.Find("Standard"));
            Build.Add<SkinnedMeshRenderer>("Body_geo", model).sharedMaterial = skin;
            // The second outfit starts inactive and shares the first's material; Inactive returns
            // the object so its Renderer is reached in the same expression.
            Build.Inactive(Build.Add<SkinnedMeshRenderer>("Body_01Geo", model).gameObject).GetComponent<Renderer>().sharedMaterial = skin;
            GameObject spine = Build.Node("Spine", model);
            spine.transform.localPosition = new Vector3(0f, 0.95f, 0f);
            CapsuleCollider torso = spine.AddComponent<CapsuleCollider>();
            torso.radius = 0.35f;
            torso.height = 1.7f;
            // Only this Spine collider carries a HitRecognizer, and it reports Chest for every hit
            // on the body.
            spine.AddComponent<HitRecognizer>().bodyPart = BodyPart.Chest;
            foreach (var bone in Bones)
            {
                GameObject go = Build.Node(bone.name, model);
                go.transform.localPosition = bone.pos;
                SphereCollider trigger = go.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                trigger.radius = bone.radius;
                // Each bone's trigger sphere starts disabled, with a PlayerAttackTrigger beside
                // it; knees and ankles use radius 0.25 against the arms' 0.2.
                trigger.enabled = false;
                go.AddComponent<PlayerAttackTrigger>();
            }
            Build.Node("BlobShadow", root.transform);
            // Runs after Player is added, since it looks up PlayerHealth on the root.
            AddSpecialEvents(root);
        }

        /// <summary>
        /// The fight's canvas: the screen manager starting on the HUD, the pause, result and
        /// fixture screens (inactive until opened), popups, the centre text and the HUD's help.
        /// </summary>
        static void BuildInGameMenu(GameObject root)
        {
            // The prefab root is the canvas itself, so it takes a RectTransform before any child
            // UI is parented under it.
            root.AddComponent<RectTransform>();
            GameObject screens = Build.Ui("Screens", root.transform);
            BuildHud(screens.transform);

            // The pause screen starts inactive and cannot be backed out of; its three buttons use
            // their label as both name and text.
            PauseMenu pause = Build.Inactive(Build.Ui("PauseMenu", screens.transform)).AddComponent<PauseMenu>();
            pause.screenID = UIEnums.UIScreenID.PauseMenu;
            pause.canGoBack = false;
            foreach (string button in new[] { "RESUME", "RESTART", "MAIN MENU" })
            {
                Build.Button(button, pause.transform, button);
            }

            GameObject result = Build.Inactive(Build.Ui("GameOver", screens.transform));
            Text resultText = Build.Text("ResultText", result.transform);
            Text coinsText = Build.Text("CoinsText", result.transform);
            GameObject arcade = Build.Inactive(Build.Ui("ArcadeButtons", result.transform));
            foreach (string button in new[] { "MainMenu", "Restart", "Store" })
            {
                Build.Button(button, arcade.transform, button);
            }
            GameObject tournament = Build.Inactive(Build.Ui("TournamentButtons", result.transform));
            GameOverScreen gameOver = result.AddComponent<GameOverScreen>();
            gameOver.screenID = UIEnums.UIScreenID.GameOver;
            gameOver.canGoBack = false;
            gameOver.resultText = resultText;
            gameOver.coinsText = coinsText;
            gameOver.arcadeButtons = arcade;
            gameOver.tournamentButtons = tournament;
            // Continue and Forfeit sit under the tournament set, so they show only when that set
            // is active.
            gameOver.continueButton = Build.Button("ContinueButton", tournament.transform, "Continue").gameObject;
            gameOver.forfeit = Build.Button("ForFeit", tournament.transform, "Forfeit").gameObject;
            // The ability bars go under the result screen and the quest message under the canvas
            // root.
            BuildProgress(root.transform, result.transform);

            GameObject fixture = Build.Inactive(Build.Ui("TournamentFixure", screens.transform));
            Build.Inactive(Build.Text("YouWonTxt", fixture.transform, "YOU WON THE TOURNAMENT!").gameObject);
            Build.Image("Arrow1", fixture.transform);
            Build.Image("Arrow2", fixture.transform);
            Build.Button("Continue", fixture.transform, "Continue");
            BuildFixtureSlots(fixture.transform);
            fixture.AddComponent<TournamentFixureUI>().screenID = UIEnums.UIScreenID.TournametFixure;

            // The manager is added once every screen is in place under it, and it starts on the
            // HUD.
            screens.AddComponent<UIScreenManager>().screenToStart = UIEnums.UIScreenID.HUD;
            Build.Ui("Popups", root.transform).AddComponent<UIPopUpManager>();
            // The centre text is created inactive, then its Text is read back through GetComponent
            // to hand to Gratification.
            root.AddComponent<Gratification>().centreText = Build.Inactive(Build.Text("CentreText", root.transform).gameObject).GetComponent<Text>();
            HudUIDescription help = root.AddComponent<HudUIDescription>();
            help.panel = Build.Inactive(Build.Ui("Description", root.transform));
            help.message = Build.Text("DescriptionText", help.panel.transform);
            Build.Button("DescriptionClose", help.panel.transform, "OK").onClick.AddListener(help.Close);
        }

        /// <summary>
        /// The HUD screen (tag "HUD", no open/close animation so it stays under the pause menu):
        /// timer, pause button, power-up panel, both health bars, the fighter card, the skip
        /// prompt, the round win marks and the combo texts.
        /// </summary>
        static void BuildHud(Transform screens)
        {
            GameObject go = Build.Ui("HUD", screens);
            go.tag = "HUD";
            Transform hud = go.transform;
            GameObject timer = Build.Inactive(Build.Ui("Timer", hud));
            Text roundTimer = Build.Text("RoundTimer", timer.transform);
            GameObject pauseButton = Build.Inactive(Build.Button("Pause", hud).gameObject);
            GameObject powerUps = BuildPowerUpPanel(hud);
            // Each side's bar is named from the enum, such as "Player1Health", and holds the icon,
            // Background, BGFill, Fill and H_HG objects.
            foreach (PlayerType side in new[] { PlayerType.Player1, PlayerType.Player2 })
            {
                GameObject bar = Build.Inactive(Build.Ui(side + "Health", hud));
                Build.Image("PlayerIcon", bar.transform);
                Build.Image("Background", bar.transform);
                Build.Image("BGFill", bar.transform);
                Build.Image("Fill", bar.transform);
                Build.Ui("H_HG", bar.transform);
                bar.AddComponent<PlayerHealthbarUI>().playerType = side;
            }
            GameObject card = Build.Inactive(Build.Ui("PlayerProperties", hud));
            Build.Text("Name", card.transform);
            foreach (string property in new[] { "Height", "Weight", "Style" })
            {
                GameObject row = Build.Ui(property, card.transform);
                Build.Text("Val", row.transform);
                row.AddComponent<PlayerPropery>();
            }
            card.AddComponent<PlayerPropertiesUI>();
            GameObject skip = Build.Inactive(Build.Text("TapToSkip", hud, "TAP TO SKIP").gameObject);
            GameObject[] wins = new GameObject[4];
            for (int i = 0; i < wins.Length; i++)
            {
                wins[i] = Build.Inactive(Build.Image("Win" + (i + 1), hud).gameObject);
            }
            Text[] combos = new Text[2];
            for (int i = 0; i < combos.Length; i++)
            {
                combos[i] = Build.Text("ComboText" + (i + 1), hud);
                // Both combo texts share the default UI screen animator from Resources; the as
                // cast leaves it null if the asset is not a controller.
                combos[i].gameObject.AddComponent<Animator>().runtimeAnimatorController = Resources.Load("Animations/DefaultUIScreenAnimator") as RuntimeAnimatorController;
            }

            HUD screen = go.AddComponent<HUD>();
            screen.screenID = UIEnums.UIScreenID.HUD;
            screen.requireAnimations = false;
            screen.canGoBack = false;
            screen.roundTimer = roundTimer;
            screen.pauseButton = pauseButton;
            screen.powerUpPanel = powerUps;
            screen.tapToSkipText = skip;
            screen.displayWinImage = wins;
            screen.ComboText = combos;
            screen.specialMoveButtons = new[] { SpecialButton(hud, PlayerType.Player1), SpecialButton(hud, PlayerType.Player2) };
            screen.tutorialUI = BuildTutorialUI(hud);
        }
    }
}
