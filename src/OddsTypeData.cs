/*
 * Holds one odds set: the per-reel OddsData list, its type, a spin duration, a spin counter and
 * the flying sack odds. Both constructors go through Construct, which resets the set to regular
 * odds, an empty list, a duration of -1 and a counter of 0. Copy overwrites the set in place and
 * reuses the existing OddsData objects, while DeepCloneOdds returns newly cloned reels.
 */
using MelriRia;
using System;
using System.Collections.Generic;

public class OddsTypeData
{
    public OddsType Type;
    public List<OddsData> Odds;
    public int MaxSpinsDuration;
    public int CurrentSpinCount;
    public FlyingSackData FlyingSackOdds;

    [Obsolete]
    public OddsTypeData()
    {
        this.Construct(new MelriRia.FlyingSackOdds());
    }

    public OddsTypeData(IFlyingSackOdds flyingSackOdds)
    {
        this.Construct(flyingSackOdds);
    }

    private void Construct(IFlyingSackOdds flyingSackOdds)
    {
        this.Type = OddsType.RegularSpinsOdds;
        this.Odds = new List<OddsData>();
        this.MaxSpinsDuration = -1;
        this.FlyingSackOdds = new FlyingSackData(flyingSackOdds);
        this.CurrentSpinCount = 0;
    }

    /// <summary>
    /// Trims surplus reels, appends any missing ones, then copies each reel element by element, so
    /// the list ends up the same length as the source's. Existing OddsData references held
    /// elsewhere see the new values, and the source's Odds must not be null.
    /// </summary>
    public void Copy(OddsTypeData oddsTypeData)
    {
        this.Type = oddsTypeData.Type;
        this.MaxSpinsDuration = oddsTypeData.MaxSpinsDuration;
        this.CurrentSpinCount = oddsTypeData.CurrentSpinCount;
        // When flying sack odds already exist they are overwritten in place; otherwise new ones
        // are built from the source.
        if (this.FlyingSackOdds == null)
        {
            this.FlyingSackOdds = new FlyingSackData(oddsTypeData.FlyingSackOdds);
        }
        else
        {
            this.FlyingSackOdds.Copy(oddsTypeData.FlyingSackOdds);
        }

        if (this.Odds == null)
        {
            this.Odds = new List<OddsData>();
        }

        if (oddsTypeData.Odds.Count < this.Odds.Count)
        {
            this.Odds.RemoveRange(oddsTypeData.Odds.Count, this.Odds.Count - oddsTypeData.Odds.Count);
        }

        for (int i = 0; i < oddsTypeData.Odds.Count; i++)
        {
            if (this.Odds.Count <= i)
            {
                this.Odds.Add(new OddsData());
            }

            this.Odds[i].Copy(oddsTypeData.Odds[i]);
        }
    }

    /// <summary>
    /// Clones each reel, so changes to the returned list never reach this object's Odds.
    /// </summary>
    public List<OddsData> DeepCloneOdds()
    {
        List<OddsData> clonedOdds = new List<OddsData>();

        for (int i = 0; i < this.Odds.Count; i++)
        {
            clonedOdds.Add(this.Odds[i].Clone());
        }

        return clonedOdds;
    }

    public override string ToString()
    {
        string toString = "OddsType: " + this.Type.ToString();

        foreach (OddsData reelOdds in this.Odds)
        {
            toString += "\n " + reelOdds.ToString();
        }

        return toString;
    }
}
