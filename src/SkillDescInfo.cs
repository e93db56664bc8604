/*
 * Skill description popup: ShowInfo fills the icon, name and text from a skill and starts a
 * real-time countdown, 1.5 seconds or unbounded. Update counts it down and hides the panel once it
 * runs out, but only while timeScale is 1 or 0.2.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillDescInfo : MonoBehaviour
{ 

	public Image icon;
	public Text skillName;
	public Text skillDesc;

	private float viewTime = 0;
	private float lastRealTime = 0;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// Uses real time, so the countdown keeps running while the battle is frozen.
		viewTime -= TimeManager.realtimeSinceStartup - lastRealTime;
		if (viewTime <= 0)
		{
			if (Time.timeScale == 1f || Time.timeScale == 0.2f)
			{
				HideInfo ();
			}
		}

		lastRealTime = TimeManager.realtimeSinceStartup;
	}

	public void ShowInfo(ProtoSkill skill, bool bDown = true)
	{
		icon.sprite = EpicTales.s_Instance.getSkillIcon (skill.m_skillIcon);
		skillName.text = Translation.GetStr (skill.m_iSkillNameID);
		skillDesc.text = Translation.GetStr (skill.m_iSkillDescriptID);

		if (bDown) {
			viewTime = 1.5f;
		} else {
			viewTime = float.MaxValue;
		}
		// Resets the reference time so that time spent hidden is not subtracted on the first
		// Update.
		lastRealTime = TimeManager.realtimeSinceStartup;

		gameObject.SetActive (true);
	}

	public void HideInfo()
	{
		gameObject.SetActive (false);
	}
}
