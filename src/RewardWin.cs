/*
 * Holds the reward window's UI references; on Awake it moves the battle-log button to x = 190 for
 * hunting-island stages, then hides the button.
 */
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;

public class RewardWin : MonoBehaviour
{
    public Text repeatTimer;
    public Text lordExpText;
    public Text lordGoldText;

    public GameObject expBar;
    public GameObject goldBar;
    public GameObject heroSummon;
    public GameObject rewardGrid;
    public GameObject battleLogBtn;
    
    public FilledAnimation[] expObj;
    public NineUnitUserTab[] userTabs;
    public RewardItemInfo[] itemInfo;

    private void Awake()
    {
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
        {
            // Only x changes; y and z are read back so the button keeps its height and depth.
            battleLogBtn.transform.localPosition = new Vector3(190f, battleLogBtn.transform.localPosition.y, battleLogBtn.transform.localPosition.z);
        }

        // Runs for every stage type, so the button is hidden whether or not it was moved.
        battleLogBtn.SetActive(false);
    }

    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
