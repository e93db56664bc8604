/*
 * Plays short particle effects on equipment slots and on inventory compose slots. Each public Show
 * method sets start lifetimes on the particle systems of one slot entry. It then starts a
 * coroutine that turns on the matching effect object and turns it off again after mf_LiftTime
 * seconds. Both slot groups share that single 0.75-second duration, so the particles and the
 * object's visible time stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipComposeEffData
{
	public GameObject [] mg_Eff;
	public ParticleSystem[] m_Pt1;
	public ParticleSystem[] m_Pt2;
	public ParticleSystem[] m_Pt3;
}
public class EquipComposeEff : MonoBehaviour
{
	public EquipComposeEffData[] mg_EquipSlot;
	public EquipComposeEffData[] mg_InvenComposeSlot;

	float mf_LiftTime = 0.75f;

	public void ShowEquipSlotEff(int SlotIndex, int MtCount)
	{
		// Indices of 4 and above reuse slot 3's effects, so 5 becomes 3. ShowInvenSlotEff has no
		// such clamp.
		if (SlotIndex >= 4) { SlotIndex = 3; }

		// Only MtCount 0 reads m_Pt1, and it gets a shorter 0.25-second lifetime. Any other count
		// leaves m_Pt1 untouched.
		if (MtCount == 0)
		{
			mg_EquipSlot[SlotIndex].m_Pt1[MtCount].startLifetime = 0.25f;
			mg_EquipSlot[SlotIndex].m_Pt2[MtCount].startLifetime = mf_LiftTime;
			mg_EquipSlot[SlotIndex].m_Pt3[MtCount].startLifetime = mf_LiftTime;
		}
		else
		{
			mg_EquipSlot[SlotIndex].m_Pt2[MtCount].startLifetime = mf_LiftTime;
			mg_EquipSlot[SlotIndex].m_Pt3[MtCount].startLifetime = mf_LiftTime;
		}

		StartCoroutine(StartEquipEff(SlotIndex, MtCount));
	}

	private IEnumerator StartEquipEff(int SlotIndex, int MtCount)
	{
		mg_EquipSlot[SlotIndex].mg_Eff[MtCount].SetActive(true);

		// Waits the same time given to m_Pt2 and m_Pt3 above, then hides the object.
		yield return new WaitForSeconds(mf_LiftTime);

		mg_EquipSlot[SlotIndex].mg_Eff[MtCount].SetActive(false);

	}
	public void ShowInvenSlotEff(int SlotIndex, int MtCount)
	{
		if (MtCount == 0)
		{
			mg_InvenComposeSlot[SlotIndex].m_Pt1[MtCount].startLifetime = 0.25f;
			mg_InvenComposeSlot[SlotIndex].m_Pt2[MtCount].startLifetime = mf_LiftTime;
			mg_InvenComposeSlot[SlotIndex].m_Pt3[MtCount].startLifetime = mf_LiftTime;
		}
		else
		{
			mg_InvenComposeSlot[SlotIndex].m_Pt2[MtCount].startLifetime = mf_LiftTime;
			mg_InvenComposeSlot[SlotIndex].m_Pt3[MtCount].startLifetime = mf_LiftTime;
		}

		StartCoroutine(StartInvenEff(SlotIndex, MtCount));
	}

	private IEnumerator StartInvenEff(int SlotIndex, int MtCount)
	{
		mg_InvenComposeSlot[SlotIndex].mg_Eff[MtCount].SetActive(true);

		yield return new WaitForSeconds(mf_LiftTime);

		mg_InvenComposeSlot[SlotIndex].mg_Eff[MtCount].SetActive(false);

	}

}
