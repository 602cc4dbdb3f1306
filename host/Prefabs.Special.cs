/*
 * Registers the quick-time, vignette, swipe and ground-attack prefabs and supplies parts the fight
 * builders add to each fighter and the HUD. AddSpecialStates extends a fighter's controller with
 * DeadIdle, eight special moves paired with eight receive states, and two finishers with their
 * reactions, each chosen by an integer parameter; AddSpecialEvents hooks damage to those receive
 * states. SpecialButton, BuildPowerUpPanel and BuildTutorialUI each return what the HUD keeps a
 * reference to.
 */
using Privador;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Privador.GameConsts.Enums;

namespace GameHostProgram
{
    /// <summary>
    /// Special moves, finishers, power-ups and the tutorial: the quick-time buttons, the vignette
    /// and the swipe prompt, the fighters' special and finisher states, and the HUD's parts for them.
    /// </summary>
    public static partial class Prefabs
    {
        static partial void RegisterSpecial()
        {
            Host.RegisterPrefab("ButtonPrefab/QTButtonManager", root => root.AddComponent<QTButtonManager>());
            Host.RegisterPrefab("ButtonPrefab/QTButtonNew", root =>
            {
                root.AddComponent<RectTransform>();
                // The Button is added before the Image, since the receiver is evaluated before the
                // right-hand side; the Image becomes its target graphic.
                root.AddComponent<Button>().targetGraphic = root.AddComponent<Image>();
                root.AddComponent<QTButton>();
            });
            Host.RegisterPrefab("ButtonPrefab/VignetEff", root =>
            {
                // Fades in, then out once VignetEffect sets "FadeOut"; each state flags its end.
                RuntimeAnimatorController c = new RuntimeAnimatorController("VignetEff");
                c.AddParameter("FadeOut", AnimatorControllerParameterType.Bool);
                c.AddState("FadeIn", 0.5f, false, null, typeof(VignetFadeInAnim));
                // The fade-out state carries VignetEff and the fade-in VignetFadeInAnim; nothing
                // leads back from FadeOut to FadeIn.
                c.AddState("FadeOut", 0.5f, false, null, typeof(VignetEff));
                c.AddTransition("FadeIn", "FadeOut", 0f, null, AnimatorCondition.If("FadeOut"));
                root.AddComponent<RectTransform>();
                root.AddComponent<Image>().color = Color.black;
                root.AddComponent<Animator>().runtimeAnimatorController = c;
                root.AddComponent<VignetEffect>();
            });
            Host.RegisterPrefab("ButtonPrefab/QTSwipe", root =>
            {
                root.AddComponent<RectTransform>();
                QTSwipe swipe = root.AddComponent<QTSwipe>();
                swipe._rightArrow = Arrow("RightArrow", root.transform);
                swipe._upArrow = Arrow("UpArrow", root.transform);
                // Ten fill frames, ArrowFill0 to ArrowFill9, indexed by their number; a sprite
                // Resources cannot find is stored as null.
                swipe._arrowList = new Sprite[10];
                for (int i = 0; i < 10; i++)
                {
                    swipe._arrowList[i] = Resources.Load<Sprite>("UI/ArrowFill" + i);
                }
            });
            // The same one-second TimedObjectDestructor setup as the fight's hit particles.
            Host.RegisterPrefab("Particles/GroundAttack_02", root => root.AddComponent<TimedObjectDestructor>().delay = 1f);
        }

        static Image Arrow(string name, Transform parent)
        {
            Image arrow = Build.Image(name, parent);
            arrow.gameObject.AddComponent<Outline>();
            return arrow;
        }

        /// <summary>
        /// "Grapple" takes the mover (IsVictim off) or the victim into the move of SpecialMoveId;
        /// the loser waits in DeadIdle; "FinisherMove" takes Idle into the finisher of FinisherID
        /// and DeadIdle into its reaction (FinisherReaction), both held until the round resets.
        /// </summary>
        static void AddSpecialStates(RuntimeAnimatorController c)
        {
            c.AddState("DeadIdle", 1f, true);
            // With no source state named, the DeadIdle bool alone decides entry.
            c.AddTransition(null, "DeadIdle", 0f, null, AnimatorCondition.If("DeadIdle"));
            RuntimeAnimatorController.Machine move = c.AddMachine("SpecialMove");
            RuntimeAnimatorController.Machine receive = c.AddMachine("SpecialMoveReceive");
            for (int i = 1; i <= 8; i++)
            {
                // States are numbered 1 to 8 to match SpecialMoveId; an id of 0 or above 8 has no
                // entry transition in either machine.
                c.AddState("SpecialMove.SpecialMove" + i, 2.5f);
                c.AddState("SpecialMoveReceive.SpecialMoveReceive" + i, 2.5f);
                // Each move and its receive state return to Idle by bare name, given 1 and no
                // condition.
                c.AddTransition("SpecialMove" + i, "Idle", 0f, 1f);
                c.AddTransition("SpecialMoveReceive" + i, "Idle", 0f, 1f);
                move.AddEntryTransition("SpecialMove.SpecialMove" + i, AnimatorCondition.Equal("SpecialMoveId", i));
                receive.AddEntryTransition("SpecialMoveReceive.SpecialMoveReceive" + i, AnimatorCondition.Equal("SpecialMoveId", i));
            }
            // Both transitions fire on Grapple and IsVictim alone picks the side, so the two
            // fighters need opposite IsVictim values to play a matched pair.
            c.AddTransition(null, "SpecialMove", 0f, null, AnimatorCondition.If("Grapple"), AnimatorCondition.IfNot("IsVictim"));
            c.AddTransition(null, "SpecialMoveReceive", 0f, null, AnimatorCondition.If("Grapple"), AnimatorCondition.If("IsVictim"));
            RuntimeAnimatorController.Machine finisher = c.AddMachine("Finisher");
            RuntimeAnimatorController.Machine reaction = c.AddMachine("FinisherReaction");
            for (int i = 1; i <= 2; i++)
            {
                // FinisherID 1 or 2 selects both the move and its reaction, so attacker and loser
                // play the pair with the same number.
                c.AddState("Finisher.FinisherMove" + i, 2f);
                c.AddState("FinisherReaction.FinisherReaction" + i, 2f, false, null, typeof(FinisherReaction));
                finisher.AddEntryTransition("Finisher.FinisherMove" + i, AnimatorCondition.Equal("FinisherID", i));
                reaction.AddEntryTransition("FinisherReaction.FinisherReaction" + i, AnimatorCondition.Equal("FinisherID", i));
            }
            c.AddTransition("Idle", "Finisher", 0f, null, AnimatorCondition.If("FinisherMove"));
            // The reaction is reachable only from DeadIdle, so the loser must already be waiting
            // there when FinisherMove is set.
            c.AddTransition("DeadIdle", "FinisherReaction", 0f, null, AnimatorCondition.If("FinisherMove"));
        }

        /// <summary>
        /// The victim's damage halfway through each receive state, as the inspector wires it.
        /// </summary>
        static void AddSpecialEvents(GameObject root)
        {
            // Looked up once and captured by every listener, so all eight hits damage the
            // PlayerHealth present when the prefab was built.
            PlayerHealth health = root.GetComponent<PlayerHealth>();
            PlayerAnimationEvents events = root.AddComponent<PlayerAnimationEvents>();
            for (int i = 1; i <= 8; i++)
            {
                // The state names match the bare receive-state names, SpecialMoveReceive1 to
                // SpecialMoveReceive8, and each event gets its own UnityEvent.
                AnimationEvent hit = new AnimationEvent { stateName = "SpecialMoveReceive" + i, entryTime = 0.5f, startEvent = new UnityEvent() };
                // Each receive state deals 30 through DoDamageSpecailAttack.
                hit.startEvent.AddListener(() => health.DoDamageSpecailAttack(30));
                events.events.Add(hit);
            }
        }

        /// <summary>
        /// One side's special meter (fill, blink "S_HG", help "Arrow") and its button set: "SP_Move"
        /// and the countdown. Inactive until the round shows the HUD.
        /// </summary>
        static SpecialMoveButton SpecialButton(Transform hud, PlayerType side)
        {
            GameObject go = Build.Inactive(Build.Ui(side + "Special", hud));
            GameObject meter = Build.Ui("Meter", go.transform);
            // The component goes on the hidden root, while the fill, blink and help objects sit
            // under Meter.
            SpecialMoveButton button = go.AddComponent<SpecialMoveButton>();
            button.playerType = side;
            button.progressFiller = Build.Image("MeterFill", meter.transform);
            Build.Inactive(Build.Ui("S_HG", meter.transform));
            Build.Inactive(Build.Ui("Arrow", meter.transform));
            button.buttonSetup = Build.Inactive(Build.Ui("SpecialSetup", go.transform));
            // SP_Move and the Countdown with its SPTimer text start hidden with SpecialSetup, and
            // the countdown is also hidden on its own.
            button.spMoveButton = Build.Button("SP_Move", button.buttonSetup.transform);
            button.spMoveDisableTimer = Build.Text("SPTimer", Build.Inactive(Build.Ui("Countdown", button.buttonSetup.transform)).transform);
            return button;
        }

        /// <summary>
        /// The power-up panel (opened and closed through "IsOpen"): help "Arrow", the four toggles in
        /// flag order with their count texts and greyed sprites; the HUD's icons of the active ones.
        /// </summary>
        static GameObject BuildPowerUpPanel(Transform hud)
        {
            GameObject panel = Build.Inactive(Build.Ui("PowerUpPanel", hud));
            panel.AddComponent<Animator>().runtimeAnimatorController = Resources.Load("Animations/DefaultUIScreenAnimator") as RuntimeAnimatorController;
            Build.Inactive(Build.Ui("Arrow", panel.transform));
            PowerEnable power = panel.AddComponent<PowerEnable>();
            power.powerUpButtons = Build.Ui("PowerUps", panel.transform);
            // countText and disabledSprites share the position index of names, four slots each.
            power.countText = new GameObject[4];
            power.disabledSprites = new Sprite[4];
            string[] names = { "HealthBoost", "ExtraDamage", "SpecialAttack", "DoubleXp" };
            for (int i = 0; i < names.Length; i++)
            {
                Toggle toggle = Build.Toggle(names[i], power.powerUpButtons.transform);
                power.countText[i] = Build.Text(names[i] + "Count", toggle.transform).gameObject;
                // Greyed sprites load from "UI/" plus the name plus "Off"; one Resources cannot
                // find is stored as null.
                power.disabledSprites[i] = Resources.Load<Sprite>("UI/" + names[i] + "Off");
                // Toggle i maps to flag 1 << i: HealthBoost 1, ExtraDamage 2, SpecialAttack 4,
                // DoubleXp 8.
                PowerupFlags flag = (PowerupFlags)(1 << i);
                // Each icon goes on the HUD itself, not the panel, named from the flag's ToString
                // plus "Icon", and its PowerUpHolder keeps that flag.
                Build.Image(flag + "Icon", hud).gameObject.AddComponent<PowerUpHolder>().powerUpType = flag;
            }
            return panel;
        }

        static TutorialUI BuildTutorialUI(Transform hud)
        {
            // The tutorial image starts hidden, with its text as a child.
            GameObject go = Build.Inactive(Build.Image("TutorialUI", hud).gameObject);
            Build.Text("TutorialText", go.transform);
            return go.AddComponent<TutorialUI>();
        }
    }
}
