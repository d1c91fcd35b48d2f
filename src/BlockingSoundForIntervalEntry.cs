using UnityEngine;
using System;

//class to hold entries of blocking sound center items which should play only after an interval from last time it played ending
public class BlockingSoundForIntervalEntry {

    public string entryTag;
    public float secondsInterval;

    public DateTime lastPlayed;
    
	public BlockingSoundForIntervalEntry (string tag, float interval) {
        this.entryTag = tag;
        this.secondsInterval = interval;
        // lastPlayed starts at construction time, so the first play still waits one full interval.
        this.lastPlayed = DateTime.Now;
	}
	
}
