using UnityEngine;

/**
 *	
 *	kFps
 *	Fps counter (FPS and average FPS).
 *	
 */

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/Fps")]
public class kFps : kAsset
{
	// settings
	// update periodicity
	public float updateInterval = 0.5F;

	// used privately
	private float accum; 	// FPS accumulated over the interval
	/// <summary>
	/// Written each frame but never read here.
	/// </summary>
	private float rts; 		// Unity realtimeSinceStartup
	private int frames;		// frames drawn over the interval
	private float timeLeft; // left time for current interval
	private float fps; 		// fps

	// fps average
	private float fpsAverage;
	private int intervalsCount; // count of intervals processed (used to calculate average)

	// used privately
	double lastSample; // ticks of last sample
	/// <summary>
	/// Update does nothing until OnReady runs.
	/// </summary>
	bool waitForStart; // waits for OnReady call

	public kFps()
	{
		updateInterval = 0.5f;
		// Starts at 1 so the first interval's average weight, (n-1)/n, is 0.
		intervalsCount = 1;
		waitForStart = true;
	}
	#region functions
	public virtual void Start(){}
	public virtual void Update()
	{
		if (!waitForStart)
		{
			// got another frame
			frames++;
			// update unity var
			rts = Time.realtimeSinceStartup;
			// time
			float curTime = Time.realtimeSinceStartup;
			// time interval between this and last update
			float delta = (float)(curTime - lastSample);
			// last update time
			lastSample = curTime;
			
			// decrece timeLeft
			timeLeft -= delta;
			// accumulated fps
			accum += 1/delta;
			
			// intervel
			if (!(timeLeft > 0))
			{
				// fps current = accumulated / frames
				if (!float.IsNaN(accum))
				{
                    // This is the mean of the per-frame rates, not frames divided by time. For
                    // example, frames of 0.02 s and 0.03 s give (50 + 33.3) / 2 = 41.7.
                    fps = accum / frames;
					// If the result is NaN, the previous average is shown instead.
					if (float.IsNaN(fps)) fps = fpsAverage;
					
					// average fps
					if (fpsAverage == 0)
						fpsAverage = fps;
					else
						fpsAverage = Mathf.Lerp(fps, fpsAverage, (intervalsCount - 1f) / intervalsCount);
				}

				timeLeft = updateInterval;
				accum = 0;
				frames = 0;

				// The average is Lerp(fps, avg, (n-1)/n) = fps/n + avg*(n-1)/n. With n = 4 that is
				// 0.25*fps + 0.75*avg, so each new interval counts for less.
				intervalsCount++;
			}
		}
	}

	// returns FPS/AVG FPS
	public virtual float GetFPS()
	{
		return fps;
	}
	// reset average fps count
	public virtual void ResetAverageFPS()
	{
		// Restarts the running average from the latest interval value.
		fpsAverage = fps;
		intervalsCount = 1;
	}
	public virtual float GetAverageFPS()
	{
		return fpsAverage;
	}
	public virtual string GetFPSText()
	{
		return GetFPS().ToString("f2");
	}
	public virtual string GetAverageFPSText()
	{
		return GetAverageFPS().ToString("f2");
	}
	// returns true when has a valid FPS (interval <= 4, not enough for an accurated fps)
	public virtual bool HasFPS()
	{
		// With the default 0.5 s interval, this is false until about 2 s after OnReady.
		return intervalsCount > 4;
	}

	#endregion

	#region listeners
	public virtual void OnReady(object[] @params)
	{
		timeLeft = updateInterval;
		// Without this, the first delta would span all the time since startup.
		lastSample = Time.realtimeSinceStartup;
		waitForStart = false;
	}
	#endregion
	
	public override void Main(){}
}
