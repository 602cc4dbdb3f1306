using UnityEngine;
using UnityEngine.UI;

namespace Privador.UI {
    /// <summary>
    /// After a click the button waits out coolDownTime, counted by UIHelper's timers, before it can
    /// be clicked again.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class CoolDownButton : MonoBehaviour
    {
        public float coolDownTime = 1f;

        private bool _coolingDown;

        public void StartCoolDown()
        {
            UIHelper.Instance.StartTimer(coolDownTime, this);
            GetComponent<Button>().interactable = false;
            _coolingDown = true;
        }

        void Update()
        {
            if (_coolingDown && UIHelper.Instance.GetTimeLeft(this) <= 0f)
            {
                GetComponent<Button>().interactable = true;
                _coolingDown = false;
            }
        }
    }
}
