/*
 * Shows the player's three total skill values in the top panel and lets a click expand or collapse
 * an extra row under them. CreateViews gives the base class one view per resource. Each view pairs
 * a sprite with a getter that reads the total skill from the player data and a setter that writes
 * it to a label. ShowHideKIS switches between the two layouts, and SetClickEnable collapses the
 * row whenever clicks are turned off while it is open.
 */
using UnityEngine;

public class AllStatsComponent : TopPanelResourceComponent 
{
	private const float ARROW_SHIFT_Y = 2;
	
	public UISprite arrowKIS;
	public GameObject gridKIS;
	public UILabel KValue;
	public UILabel iValue;
	public UILabel cValue;
	public UISprite kSprite;
	public UISprite iSprite;
	public UISprite cSprite;
	
	/// <summary>
	/// Starts true, matching the collapsed layout. ShowKIS and HideKIS each shift the arrow by
	/// ARROW_SHIFT_Y, so this flag must stay in step with the arrow or the arrow drifts 2 units for
	/// each call made in the wrong state.
	/// </summary>
	private bool mHidenKis = true;
	
	public override void SetClickEnable(bool value)
	{
		base.SetClickEnable(value);
		if(!value && !mHidenKis)
		{
			HideKIS();
		}
	}
	
	/// <summary>
	/// The GameObject argument is not read; the signature fits a click callback.
	/// </summary>
	public void ShowHideKIS(GameObject go)
	{
		if(mHidenKis)
			ShowKIS();
		else
			HideKIS();
	}
	
	void ShowKIS()
	{
		mHidenKis = false;
		arrowKIS.flip = UIBasicSprite.Flip.Vertically;
		Vector3 pos = arrowKIS.transform.localPosition;
		pos.y += ARROW_SHIFT_Y;
		arrowKIS.transform.localPosition = pos;
		
		gridKIS.SetActive(true);
		KValue.gameObject.SetActive(true);
		iSprite.gameObject.SetActive(false);
		cSprite.gameObject.SetActive(false);
	}
	
	void HideKIS()
	{
		mHidenKis = true;
		arrowKIS.flip = UIBasicSprite.Flip.Nothing;
		Vector3 pos = arrowKIS.transform.localPosition;
		pos.y -= ARROW_SHIFT_Y;
		arrowKIS.transform.localPosition = pos;
		
		gridKIS.SetActive(false);
		KValue.gameObject.SetActive(false);
		iSprite.gameObject.SetActive(true);
		cSprite.gameObject.SetActive(true);
	}

	protected override TopPanelResourceView[] CreateViews ()
	{
		var result = new TopPanelResourceView[3];
		result [0] = new TopPanelResourceView(UserResource.EType.Beauty, kSprite, setK, getK);
		result [1] = new TopPanelResourceView(UserResource.EType.Intelligence, iSprite, setI, getI);
		result [2] = new TopPanelResourceView(UserResource.EType.Style, cSprite, setC, getC);
		return result;
	}
	
	private int getK()
	{
		return Singleton<User>.instance.playerData.GetTotalSkill(PlayerData.SkillType.BEAUTY);
	}
	private int getI()
	{
		return Singleton<User>.instance.playerData.GetTotalSkill(PlayerData.SkillType.INTELLIGENCE);
	}
	private int getC()
	{
		return Singleton<User>.instance.playerData.GetTotalSkill(PlayerData.SkillType.STYLE);
	}
	
	/// <summary>
	/// The animation flag is ignored, and the value is written as plain text straight away.
	/// </summary>
	private void setK(int aValue, bool useAditionalAnims)
	{
		KValue.text = aValue.ToString();
	}
	private void setI(int aValue, bool useAditionalAnims)
	{
		iValue.text = aValue.ToString();
	}
	private void setC(int aValue, bool useAditionalAnims)
	{
		cValue.text = aValue.ToString();
	}
}
