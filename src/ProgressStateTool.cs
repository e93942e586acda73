/*
 * Tracks one overall progress value through nested sub-stages. StartSubState pushes an interval
 * that starts at the current progress and spans a portion of the current interval. AddProgress
 * advances in units of that interval's width, and EndSubState jumps to the interval's end and pops
 * it. Start and End calls are meant to be paired, and Reset returns to the root interval (0,1).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class ProgressStateTool {
	float progress;
	List<Vector2> intervals = new List<Vector2> {new Vector2(0,1)};
	Vector2 currentInterval = new Vector2(0,1);

	public virtual void Reset() {
		this.progress = 0;
		this.intervals.Clear();
		this.intervals.Add (new Vector2(0,1));
		this.currentInterval = this.intervals[this.intervals.Count - 1];
	}
		
	public virtual void StartSubState( float portionOfParentState ) {
		// Example: with progress 0.2 and current interval (0,1), a portion of 0.5 gives (0.2,0.7);
		// nesting another 0.5 inside it gives (0.2,0.45).
		Vector2 newInterval = new Vector2( this.progress, this.progress + portionOfParentState * (this.currentInterval.y-this.currentInterval.x) );
		// When the parent interval is already finished, nothing is pushed, so the next EndSubState
		// pops the parent itself.
		if( this.progress >= this.currentInterval.y ) {
			Debug.Log("Rossz használat, szülő intervalum: "+ this.currentInterval.ToString("G2") + " végére értél!" );
		}
		else {
			if( newInterval.y > this.currentInterval.y )
				newInterval.y = this.currentInterval.y;
			this.intervals.Add ( newInterval );
			this.currentInterval = newInterval;
		}
	}
	
	public virtual void EndSubState() {
		this.progress = this.currentInterval.y;
		this.intervals.RemoveAt( this.intervals.Count - 1 );
		// Popping the root would leave the list empty, so (0,1) is added back to keep
		// currentInterval valid.
		if( this.intervals.Count == 0 )
			this.intervals.Add (new Vector2(0,1));
		this.currentInterval = this.intervals[this.intervals.Count - 1];
	}
		
	public virtual void AddProgress( float portionOfState ) {
		this.progress += portionOfState * (this.currentInterval.y-this.currentInterval.x);
		if( this.progress > this.currentInterval.y ) 
			this.progress = this.currentInterval.y;
	}
	
	public virtual float GetProgress() {
		return Mathf.Clamp( this.progress, 0, 1);
	}
	
	/// <summary>
	/// Maps a fraction of the current sub-stage onto the overall scale; for example, interval
	/// (0.5,1) with 0.4 gives 0.7.
	/// </summary>
	public virtual float GetProgress( float currentPercentage ) {
		return Mathf.Clamp (this.currentInterval.x + (this.currentInterval.y-this.currentInterval.x) * currentPercentage, 0, 1);
	}
}
