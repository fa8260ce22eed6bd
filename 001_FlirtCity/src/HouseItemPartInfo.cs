/*
 * Serializable part descriptions holding clip names and icon placement; house parts add optional
 * offsets read from an array.
 */
using UnityEngine;

[System.Serializable]
public class ItemPartInfo
{
	public string name;
	public string clip;
	public string clipFlipped;
	public string iconClip;
	public float[] iconScale;
	public float[] iconPos;
	public float iconRotation;

	public ItemPartInfo(string name)
	{
		this.name = name;
		this.clip = string.Empty;
		this.clipFlipped = string.Empty;
		this.iconClip = string.Empty;
		// Icon scale and position start as three zeros each.
		this.iconScale = new float[3];
		this.iconPos = new float[3];
		this.iconRotation = 0f;
	}
}

[System.Serializable]
public class HouseItemPartInfo : ItemPartInfo
{
	public float[] offsetValues;
	
	public HouseItemPartInfo(string name) 
		: base(name) 
	{}

	public float offsetX 
	{ 
		// Returns 0 when offsetValues is null or empty; for example, [5] gives offsetX 5 and
		// offsetY 0.
		get 
		{ 
			return (this.offsetValues == null || this.offsetValues.Length < 1) 
				? 0f 
					: this.offsetValues [0]; 
		} 
	}
	
	public float offsetY 
	{ 
		get 
		{ 
			return (this.offsetValues == null || this.offsetValues.Length < 2) 
				? 0f 
					: this.offsetValues [1]; 
		} 
	}
}
