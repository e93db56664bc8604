using UnityEngine;

/// <summary>
/// View state of one training school slot, rebuilt from its ProductionTraining entry by
/// SetProductInfo (TrainingSlotCell calls it every frame). Training steps follow the hero's
/// training count: step n takes trainingList[(n - 1) / 5].Time seconds and Gem gems to finish at
/// once.
/// </summary>
public class TrainingSlotInfo
{
    public enum SlotState
    {
        Empty,
        Training,
        Done,
    }

    public int slotNum;
    public int HeroVnum;
    /// <summary>
    /// Server status of the slot; 2 is an emptied slot.
    /// </summary>
    public int status;
    public bool isOpen;

    /// <summary>
    /// Steps queued in this run and how many of them the elapsed time already covers.
    /// </summary>
    public float destTrainingPoint;
    public float currentCompleteTrainingPt;
    /// <summary>
    /// End of the run on the TimeManager.realtimeSinceStartup clock; 0 or less when no timer runs.
    /// </summary>
    public float remainTime;
    public int NowCompleteFee;
    public int needSlotOpenGemFee;

    /// <summary>
    /// Raised once when a running training turns done; the cell plays the stat effect and clears
    /// it. fxCompleteVal is the number of steps that run trained.
    /// </summary>
    public bool fxTriggerOn;
    public int fxCompleteVal;

    /// <summary>
    /// Gems to open a locked slot: this much per slot number.
    /// </summary>
    public const int SlotOpenGemPerSlot = 100;

    SlotState m_LastState = SlotState.Empty;

    public TrainingSlotInfo(int slot)
    {
        slotNum = slot;
        needSlotOpenGemFee = SlotOpenGemPerSlot * (slot + 1);
    }

    public bool isTraining
    {
        get { return HeroVnum > 0 && remainTime > TimeManager.realtimeSinceStartup; }
    }

    public SlotState CurrentState
    {
        get
        {
            if (HeroVnum <= 0 || status == 2)
                return SlotState.Empty;
            return isTraining ? SlotState.Training : SlotState.Done;
        }
    }

    public bool doneBtnActivate
    {
        get { return CurrentState == SlotState.Done; }
    }

    public void SetProductInfo(ProductionTraining training)
    {
        slotNum = training.Slot;
        HeroVnum = training.HeroID;
        status = training.Status;
        isOpen = training.LockOpen;
        remainTime = training.RemainTime;
        destTrainingPoint = training.Point;
        needSlotOpenGemFee = SlotOpenGemPerSlot * (training.Slot + 1);

        CalcProgress(training);

        SlotState state = CurrentState;
        if (m_LastState == SlotState.Training && state == SlotState.Done)
        {
            fxTriggerOn = true;
            fxCompleteVal = training.Point;
        }
        m_LastState = state;
    }

    /// <summary>
    /// Steps whose cumulative time fits into the elapsed part of the run count as trained; the
    /// remaining steps make up the finish-now price.
    /// </summary>
    void CalcProgress(ProductionTraining training)
    {
        currentCompleteTrainingPt = 0f;
        NowCompleteFee = 0;

        if (HeroVnum <= 0 || training.Point <= 0 || !EpicTales.s_Instance.baseObjDic.ContainsKey(HeroVnum))
            return;

        BaseObj bo = EpicTales.s_Instance.baseObjDic[HeroVnum];
        var list = EpicTales.s_Instance.m_protoDataMgr.trainingList;
        int start = bo.m_iTraining - training.UsePoint + bo.m_iTrainingPt;

        float total = 0f;
        for (int i = start + 1; i <= start + training.Point; i++)
            total += list[Mathf.Clamp((i - 1) / 5, 0, list.Count - 1)].Time;

        float left = Mathf.Max(0f, remainTime - TimeManager.realtimeSinceStartup);
        float elapsed = total - left;

        float sum = 0f;
        for (int i = start + 1; i <= start + training.Point; i++)
        {
            ProductionTrainingData data = list[Mathf.Clamp((i - 1) / 5, 0, list.Count - 1)];
            sum += data.Time;
            if (sum <= elapsed)
                currentCompleteTrainingPt += 1f;
            else
                NowCompleteFee += data.Gem;
        }
    }
}
