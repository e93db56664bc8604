/*
 * Describes hero parties: DicParty holds SvrParty records in a dictionary keyed by a byte. Each
 * SvrParty stores up to nine hero ids in the HeroId list, reached by position through
 * HeroId0..HeroId8, plus a Leader value. A party is identified by Id, StageType and Slot together,
 * and both Equals and GetHashCode use all three.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;

public class DicParty
{
    /// <summary>
    /// The dictionary is created at construction, so partyInfo is non-null unless something later
    /// assigns null.
    /// </summary>
    public DicParty() { partyInfo = new Dictionary<byte, SvrParty>(); }
    [LidParam]
    public virtual Dictionary<byte, SvrParty> partyInfo { get; set; }
}

public class SvrParty : BaseDBInfo
{
    /// <summary>
    /// HeroId starts empty; the numbered accessors read 0 for any position not yet written.
    /// </summary>
    public SvrParty()
    {
        HeroId = new List<short>();
    }

    public virtual long Id
    {
        get;
        set;
    }

    [LidParam]
    public virtual byte StageType
    {
        get;
        set;
    }

    [LidParam]
    public virtual byte Slot
    {
        get;
        set;
    }

    [LidParam]
    public virtual List<short> HeroId { get; set; }

    /// <summary>
    /// Cover positions 0 to 8 of HeroId; setting HeroId8 on an empty list first pads positions 0 to
    /// 7 with 0.
    /// </summary>
    public virtual short HeroId0 { get { return GetData(0); } set { SetData(0, value); } }
    public virtual short HeroId1 { get { return GetData(1); } set { SetData(1, value); } }
    public virtual short HeroId2 { get { return GetData(2); } set { SetData(2, value); } }
    public virtual short HeroId3 { get { return GetData(3); } set { SetData(3, value); } }
    public virtual short HeroId4 { get { return GetData(4); } set { SetData(4, value); } }
    public virtual short HeroId5 { get { return GetData(5); } set { SetData(5, value); } }
    public virtual short HeroId6 { get { return GetData(6); } set { SetData(6, value); } }
    public virtual short HeroId7 { get { return GetData(7); } set { SetData(7, value); } }
    public virtual short HeroId8 { get { return GetData(8); } set { SetData(8, value); } }

    [LidParam]
    public virtual short Leader { get; set; }

    private short GetData(int idx)
    {
        if (HeroId != null && HeroId.Count > idx)
            return HeroId[idx];
        return 0;
    }

    /// <summary>
    /// Creates the list if it is null, then appends after zero-filling the gap when idx is at or
    /// past Count, and otherwise overwrites in place.
    /// </summary>
    private void SetData(int idx, short val)
    {
        if (HeroId == null)
            HeroId = new List<short>();
        if (HeroId.Count <= idx)
        {
            for (int i = HeroId.Count; i <= idx - 1; ++i)
                HeroId.Add(0);
            HeroId.Add(val);
        }
        else
            HeroId[idx] = val;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) { return false; }

        SvrParty data = (SvrParty)obj;
        if (data == null) { return false; }

        // All three key fields must match, and the same three feed the hash, so equal parties hash
        // alike.
        if (Id == data.Id && StageType == data.StageType && Slot == data.Slot)
            return true;
        return false;
    }

    public override int GetHashCode()
    {
        // Builds a string such as "7|1|2" for Id 7, StageType 1 and Slot 2, then hashes it; the
        // separators keep "71|1|2" and "7|11|2" distinct.
        return (Id + "|" + StageType + "|" + Slot).GetHashCode();
    }
}
