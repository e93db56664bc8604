using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the states by ID and tracks the current state; state 0 counts as no state.
/// </summary>
public class FSMMgr
{
	public int m_iLastInputState;
	public int m_iCurState;
	
	private Dictionary<int, FSMState> m_dicFSMStates = new Dictionary<int, FSMState>();

	public FSMMgr(int iStateID)
	{
		m_iCurState = iStateID;
	}

	~FSMMgr()
	{
	}

	/// <summary>
	/// Adds the state.
	/// </summary>
	/// <param name="pNewState">New state.</param>
	public void AddState(FSMState pNewState)
	{

		// A duplicate ID is ignored, so the first state added with that ID is kept.
		if( m_dicFSMStates.ContainsKey(pNewState.m_iStateID) == true )
		{
			return;
		}
		m_dicFSMStates.Add(pNewState.m_iStateID, pNewState);
	}

	/// <summary>
	/// Deletes the state.
	/// </summary>
	/// <param name="iStateID">I state I.</param>
	public void DeleteState(int iStateID)
	{
		m_dicFSMStates.Remove(iStateID);
	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="iStateID">I state I.</param>
	public void SetState(int iStateID)
	{
		// Sets the state directly, with no check that it is registered.
		m_iCurState = iStateID;
	}

	/// <summary>
	/// Gets the state.
	/// </summary>
	/// <returns>The state.</returns>
	/// <param name="iStateID">I state I.</param>
	public FSMState GetState(int iStateID)
	{
		FSMState pState = null;

		if(m_dicFSMStates.ContainsKey(iStateID) == true)
		{
			pState = m_dicFSMStates[iStateID];
		}

		return pState;
	}
	
	/// <summary>
	/// States the transition.
	/// </summary>
	/// <returns>The transition.</returns>
	/// <param name="iInputState">I input state.</param>
	public int StateTransition(int iInputState)
	{
		// With no current state or an unregistered one, nothing changes and the last input is not
		// recorded.
		if(m_iCurState == 0)
		{
			return m_iCurState;
		}
		
		FSMState pCurState = GetState(m_iCurState);
		if(pCurState == null)
		{
			return m_iCurState;
		}
		
		m_iLastInputState = iInputState;
		m_iCurState = pCurState.GetOutPut(iInputState);
		
		return m_iCurState;
	}
	/// <summary>
	/// Gets the current state info.
	/// </summary>
	/// <returns>The current state info.</returns>
	/// <param name="eStateID">State I.</param>
	public bool GetCurrentStateInfo(eStateType eStateID)
	{
		// Compares by the enum's integer value, so eStateType values must match the state IDs.
		if((int)eStateID == m_iCurState)
			return true;

		return false;
	}
}
