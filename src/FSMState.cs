/*
 * Holds one state's transitions as two parallel fixed-size arrays of input IDs and output state
 * IDs, where 0 marks an empty slot and filled entries stay packed at the front. AddTransition
 * fills the first free slot, DeleteTransition removes an entry and shifts the rest left, and
 * GetOutPut maps an input to its output state.
 */
using UnityEngine;

public class FSMState
{
	public int m_iStateID;
	public int m_iTransitionNum;
	
	int[]	m_piInputID;			/// <summary>
									/// The m_pi input I.
									/// </summary>
	int[]	m_piOutputStateID;		/// <summary>
									/// The m_pi output state I.
									/// </summary>

	public FSMState(int iStateID, int iTransitionNum)
	{
		// A count of zero becomes one, so the arrays always have at least one slot.
		if(iTransitionNum == 0)
		{
			m_iTransitionNum = 1;
		}
		else
		{
			m_iTransitionNum = iTransitionNum;
		}
		m_iStateID = iStateID;
		m_piInputID = new int[m_iTransitionNum];
		m_piOutputStateID = new int[m_iTransitionNum];
	}

	public void AddTransition(int iInputState, int iOutputState)
	{
		int i = 0;

		// Finds the first free slot; when every slot is taken, the transition is silently dropped.
		for(i = 0; i < m_iTransitionNum; i++)
		{
			if(m_piOutputStateID[i] == 0)
			{
				break;
			}
		}
		if(i < m_iTransitionNum)
		{
			m_piOutputStateID[i] = iOutputState;
			m_piInputID[i] = iInputState;
		}
	}

	public void DeleteTransition(int iOutputState)
	{
		int i = 0;

		for(i = 0; i < m_iTransitionNum; i++)
		{
			if(m_piOutputStateID[i] == iOutputState)
			{
				break;
			}
		}
		if(i >= m_iTransitionNum)
		{
			return;
		}

		m_piInputID[i] = 0;
		m_piOutputStateID[i] = 0;
		// Shifts the later entries left until an empty slot is reached; for example, outputs
		// [5,7,9] after deleting 5 become [7,9,0].
		for(;i < m_iTransitionNum - 1; i++)
		{
			if(m_piOutputStateID[i+1] == 0)
			{
				break;
			}
			m_piInputID[i] = m_piInputID[i+1];
			m_piOutputStateID[i] = m_piOutputStateID[i+1];
		}

		m_piInputID[i] = 0;
		m_piOutputStateID[i] = 0;
	}

	/// <summary>
	/// Gets the output.
	/// </summary>
	/// <returns>The output.</returns>
	/// <param name="iInputState">I input state.</param>
	public int GetOutPut(int iInputState)
	{
		// Unmatched inputs keep the machine in this state, and the search stops at the first empty
		// slot.
		int iOutputState = m_iStateID;

		for(int i = 0; i < m_iTransitionNum; i++)
		{
			if(m_piInputID[i] == 0)
			{
				break;
			}
			
			if( m_piInputID[i] == iInputState )
			{
				iOutputState = m_piOutputStateID[i];
				break;
			}
		}
		return iOutputState;
	}

}
