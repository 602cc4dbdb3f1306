/*
 * Base for UI screens driven by an animator bool named IsOpen. Awake sends child button clicks and
 * toggle changes to overridable handlers that play a click sound. It also ensures a CanvasGroup
 * and, when animations are wanted, an Animator. Update allows input only while the animator is in
 * its Open state, and deactivates the object once its Close state has started.
 */
using MeldeLia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Privador.UI {
    public abstract class UIScreen : MonoBehaviour
    {
        [HideInInspector]
        public Animator animator;
        [HideInInspector]
        public CanvasGroup canvasGroup;
        /// <summary>
        /// Run by the screen manager when Escape is pressed on this screen, before any back
        /// navigation.
        /// </summary>
        public UnityAction onEscape;

        protected string title;

        public UIEnums.UIScreenID screenID = UIEnums.UIScreenID.NONE;

        [Header("Set if  you need animations for this screen while opening and closing")]
        public bool requireAnimations = true;

        [Header("Set this if it can go to previous screen on hitting ESCAPE")]
        public bool canGoBack = true;

        public virtual void Awake()
        {
            Button[] buttons = GetComponentsInChildren<Button>(true);
            foreach (var button in buttons)
            {
                var temp_button = button;
                button.onClick.AddListener(() => OnClick(temp_button));
            }

            // Without the includeInactive flag, only toggles active at Awake get a listener,
            // unlike buttons.
            Toggle[] toggles = GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles)
            {
                var temp_toggle = toggle;
                toggle.onValueChanged.AddListener((bool value) => OnValueChange(value, temp_toggle));
            }

            animator = GetComponent<Animator>();

            if (requireAnimations)
            {
                if (animator == null)
                {
                    // A missing animator is added with the default controller loaded from
                    // Resources; an existing animator keeps its own controller.
                    animator = this.gameObject.AddComponent<Animator>();
                    RuntimeAnimatorController controller = Resources.Load("Animations/DefaultUIScreenAnimator") as RuntimeAnimatorController;
                    animator.runtimeAnimatorController = controller;
                }
            }
            else
            {
                if (animator != null)
                {
                    Destroy(animator);
                }
            }

            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

        public virtual void OnValueChange(bool value, Toggle toggle)
        {
            // The click sound plays only when the event system has a selected object, and at its
            // position; changes with nothing selected stay silent.
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                return;
            }
            SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.buttonClick, EventSystem.current.currentSelectedGameObject.transform);
        }

        public virtual void OnClick(Button button)
        {
            SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.buttonClick, button.gameObject.transform);

            if (button.GetComponent<CoolDownButton>() != null)
            {
                button.GetComponent<CoolDownButton>().StartCoolDown();
            }

            // Only a button named Back is handled here.
            switch (button.name)
            {
                case "Back":
					UIScreenManager.Instance.GoBack();
                    break;
            }
        }
	
		public bool IsOpen
		{
			get
			{
				// Needs an animator, since the value lives in the animator parameter and not in
				// this component.
				return animator.GetBool("IsOpen");
			}
			set
			{
				animator.SetBool("IsOpen",value);
			}
		}

        #region Functionality

        public virtual void Update()
        {
            if (animator != null)
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
                if (!info.IsName("Open"))
                {
                    canvasGroup.interactable = canvasGroup.blocksRaycasts = false;
                }
                else
                {
                    canvasGroup.interactable = canvasGroup.blocksRaycasts = true;
                }

                if (!IsOpen)
                {
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("Close"))
                    {
                        // The object is switched off once Close is past 5 percent of its
                        // normalized time and no transition is running.
                        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.05f && !animator.IsInTransition(0))
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public Button GetButton(string name, bool checkDisabled)
        {
            // The flag is passed as includeInactive, so true also searches inactive buttons; the
            // first name match wins.
            Button[] btns = this.GetComponentsInChildren<Button>(checkDisabled);
            foreach (var btn in btns)
            {
                
                if (btn.name == name)
                {
                    return btn;
                }

            }
            return null;
        }

        public void SetInteractable(bool val)
        {
            if (canvasGroup)
            {
                // Only interactable changes. When an animator is present, Update overwrites it
                // from the animator state on the next frame.
                canvasGroup.interactable = val;
            }
        }

        #endregion
    }
}
