/*
 * Fires UnityEvents at normalized-time points within a named animator state on layer 0 when
 * ExecuteEvent is called repeatedly. Fired flags reset whenever the state is not active or time
 * falls below entryTime, so the events can fire again on a later pass. Once fires startEvent,
 * Update fires updateEvent on every call inside the window, and EntryAndExit fires startEvent and
 * then endEvent.
 */
using UnityEngine;
using Privador;
using UnityEngine.Events;

[System.Serializable]
public class AnimationEvent
{
    public enum ExecutionType
    {
        Once,
        Update,
        EntryAndExit
    }

    public string stateName;

    /// <summary>
    /// The -1 defaults lie outside the slider range; an entryTime of -1 lets the start condition
    /// pass at any time.
    /// </summary>
    [Range(0,1)]
    public float entryTime = -1;
    [Range(0,1)]
    public float exitTime = -1;

    public ExecutionType executionType;
    public PlayerAnimController animController;

    public UnityEvent startEvent, endEvent, updateEvent;

    private bool _isStartEventExecuted;
    private bool _isExitEventExecuted;

    public void ExecuteEvent()
    {
        float normalizedTime = animController.GetNormalizedTime(0);

        if (!animController.IsInState(stateName, 0))
        {
            _isStartEventExecuted = _isExitEventExecuted = false;
            return;
        }

        if (normalizedTime < entryTime)
        {
            _isStartEventExecuted = _isExitEventExecuted = false;
        }

        switch (executionType)
        {
            case ExecutionType.Once:
                if (normalizedTime >= entryTime && !_isStartEventExecuted)
                {
                    startEvent.Invoke();
                    _isStartEventExecuted = true;
                }
                break;

            case ExecutionType.Update:
                if (normalizedTime >= entryTime && normalizedTime <= exitTime)
                {
                    updateEvent.Invoke();
                }
                break;

            case ExecutionType.EntryAndExit:
                if (normalizedTime >= entryTime && !_isStartEventExecuted)
                {
                    startEvent.Invoke();
                    _isStartEventExecuted = true;
                }

                else if (normalizedTime >= exitTime && !_isExitEventExecuted)
                {
                    endEvent.Invoke();
                    _isExitEventExecuted = true;
                }
                break;
        }
    }
}
