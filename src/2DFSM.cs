/*
 * Runs a finite state machine: each state subclasses FSMState with a uint ID, and StateMachine
 * forwards per-frame updates and player input to the current state. The first state added becomes
 * current without its entry hook running. ChangeState calls the old state's leave hook, then the
 * new state's enter hook, and keeps the old state as previous.
 */
using UnityEngine;
using System.Collections.Generic;
using static Privador.GameConsts.Enums;


public abstract class FSMState 
{
	protected uint stateID;

	public uint StateID 
	{
		get { return stateID; }
	}

	public abstract void UpdateState();

	public virtual void DoBeforeEntering() { }
	public virtual void DoBeforeLeaving() { }

	public virtual void ProcessInput( PlayerInputData data ){ }

	public virtual void AnimCompleteEvents() { }
}

public class StateMachine 
{
	private uint					_currentStateID;	//current state ID
	private FSMState				_prevState;			//Previous State
	private FSMState				_currentState;		//Current State
	private List<FSMState>			_states;

	public uint StateID
	{
		get { return _currentStateID; }
	}

	public uint PreviousState
	{
		get 
		{ 
			if(_prevState == null)  
			{
				// Before any change, 0 is reported as the previous ID.
				return 0;
			}

			return _prevState.StateID; 
		}
	}

	public FSMState CurrentState
	{
		get { return _currentState; }
	}


	public StateMachine()
	{
		_states = new List<FSMState>();
	}


	public void AddState( FSMState s )
	{
		if(s == null)
		{
			Debug.LogError("Trying to add NULL state");
			return;
		}

		if(_states.Count == 0 )
		{
			_states.Add(s);
			_currentStateID = s.StateID;
			_currentState = s;
			return;
		}

		// A later state whose ID matches one already held is rejected with an error, so IDs stay
		// unique.
		foreach(FSMState state in _states)
		{
			if(state.StateID == s.StateID)
			{
				Debug.LogError("State already exists in the list and you are trying to add again");
				return;
			}
		}

		_states.Add(s);
	}

	public void ChangeState( uint ID )
	{
		// An ID that no added state has changes nothing.
		foreach(FSMState state in _states)
		{
			if(state.StateID == ID )
			{
				_currentStateID = ID;
				// Changing to the current state's own ID still runs both hooks and makes that
				// state its own previous state.
				_currentState.DoBeforeLeaving();
				_prevState = _currentState;
				_currentState = state;
				_currentState.DoBeforeEntering();
				break;
			}
		}
	}

	public void Update()
	{
		if(_currentState != null)
			_currentState.UpdateState();
	}

	public void ProcessInput(PlayerInputData data)
	{
		if(_currentState != null)
			_currentState.ProcessInput(data);
	}
}
