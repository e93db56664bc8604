/*
 * Points a group of skill buttons at one character. Both init methods write the slot index into
 * every SkillBtn and set the name label. InitSkillUI also sets icon, grade, frame and target-type
 * sprites on the buttons that have those images, and re-enables any Button that was not
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillUIMgr : MonoBehaviour
{
	public SkillBtn[] skillBtn;
	public Text charName;

	public GameObject silenceIndi;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void InitSkillUI(int idx, string name, int icon, int grade, int skillTarget)
	{
		for (int i = 0; i < skillBtn.Length; i++)
		{
			skillBtn[i].iIdx = idx;

			if (skillBtn[i].mi_HeroIcon != null)
			{
				skillBtn[i].mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(icon);
			}

			if (skillBtn[i].mi_HeroGrade != null)
			{
				skillBtn[i].mi_HeroGrade.gameObject.SetActive(true);
				// mi_HeroSeed and mi_HeroFrame are used without null checks, so they must be
				// assigned whenever mi_HeroGrade is.
				skillBtn[i].mi_HeroSeed.gameObject.SetActive(false);

				skillBtn[i].mi_HeroGrade.sprite = EpicTales.s_Instance.getHeroGradeIcon(grade);
				skillBtn[i].mi_HeroFrame.sprite = BundleResources.Load<Sprite>("Texture/Battle/Avatar_Frame");
			}

			if (skillBtn[i].mi_TargetType != null)
			{
				skillBtn[i].mi_TargetType.sprite = EpicTales.s_Instance.getSkillTargetIcon(skillTarget);
			}
		
			if (skillBtn[i].btn != null && skillBtn[i].btn.interactable == false)
				skillBtn[i].btn.interactable = true;
		}

		if(charName)
        {
			charName.text = name;
        }	
	}

	/// <summary>
	/// Updates only the index and name; sprites and interactable state keep their previous values.
	/// </summary>
	public void InitAutoSkillUI(int idx, string name)
	{
		for (int i = 0; i < skillBtn.Length; i++)
		{
			skillBtn[i].iIdx = idx;
		}

		if(charName)
		{
			charName.text = name;
		}	
	}
}
