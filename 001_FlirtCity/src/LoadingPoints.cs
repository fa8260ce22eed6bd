/*
 * Spawns pointsCount tweened dots in a grid and samples each dot's tween every frame so that a
 * wave runs across them. Each dot sits at position i/count, and the wave position sweeps from 0 to
 * waveCycleCoef over each duration. Dots within half a waveLength of the wave are sampled toward
 * 1, and the rest at 0.
 */
using UnityEngine;

public class LoadingPoints : MonoBehaviour
{
	public UIGrid pointsGrid;
	public UITweener pointPrefab;
	public int pointsCount;
	public float duration;
	public float waveCycleCoef;
	public float waveLength;
	
	private UITweener[] mPoints;
	private float mStartTime;

	// Use this for initialization
	void Start ()
	{
		if (pointsCount <= 0) return;
		
		mPoints = new UITweener[pointsCount];
		for (int i = 0; i < pointsCount; i++)
		{
			UITweener point = GameObjectUtils.AddChild<UITweener>(pointsGrid.gameObject, pointPrefab, true, false);
			mPoints[i] = point;
		}
		
		pointsGrid.Reposition();
		
		mStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (mPoints == null) return;
		
		float animT = Time.time - mStartTime;
		float waveHalfLength = waveLength * 0.5f;
		
		// Wrapping by duration repeats the sweep endlessly.
		animT %= duration;
		
		float waveValue = animT / duration * waveCycleCoef;
		
		for (int i = 0; i < mPoints.Length; i++)
		{
			float pointValue = (float)i / (float)mPoints.Length;
			float waveDif = pointValue - waveValue;
			
			// A dot behind the wave by more than half a length is wrapped forward by
			// waveCycleCoef. Nearer dots use the absolute distance.
			if (waveDif < 0)
			        if (waveDif < -waveHalfLength)
			                waveDif += waveCycleCoef;
			        else
			                waveDif = -waveDif;
			
			waveDif = Mathf.Min(waveHalfLength, waveDif);
			
			// Example: waveLength 0.4 and a distance of 0.1 give 1 - 0.1/0.2 = 0.5. A distance of
			// 0.2 or more is clamped and gives 0.
			mPoints[i].Sample(1 - waveDif / waveHalfLength, true);
		}
	}
}
