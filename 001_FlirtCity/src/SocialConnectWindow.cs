/*
 * Prompt window offering a social login: the login button hands off to SocialConnect.Connect and
 * the decline button to SocialConnect.ShowLater, each then closing the window. On show, one of two
 * layout variants is chosen by the SOCIAL_WINDOW A/B test, and the login bonus is written into
 * both variants' labels.
 */
using System;
using UnityEngine;
using winSystem;

public class SocialConnectWindow : BaseWindow 
{
	public GameObject testA;
	public GameObject testB;

	public UILabel testABonusLabel;
	public UILabel testBBonusLabel;

	public ParticleSystem[] particles;

	public tk2dSprite coinsDecor;

	public override BaseWindow.EType windowType 
	{
		get { return BaseWindow.EType.SocialConnect; }
	}
   
	public void OnLogin()
	{
		Singleton<SocialConnect>.instance.Connect();
		Close();
	}

	public void OnNotNow()
	{
		Singleton<SocialConnect>.instance.ShowLater();
		Close();
	}
		
	/// <summary>
	/// Returning false keeps this window open across scene unloads.
	/// </summary>
	public override bool NeedToCloseOnSceneUnload ()
	{
		return false;
	}

	protected override void onShow(BaseWindowInfo info)
	{
		// Both variants are hidden first, so on a repeated show only the one picked by AbTestInit
		// ends up active.
		ResetAbState();

		AbTestInit(Singleton<User>.instance.abTests.GetTest(ABTests.E_TestTypes.SOCIAL_WINDOW));

		// The %bonus% placeholder is replaced in a deferred single call through the event
		// dispatcher rather than inline.
		EventDispatcher.instance.AddSingleCall(delegate { 
			testABonusLabel.text = testABonusLabel.text.Replace("%bonus%", Settings.anonymousLoginBonus.value);
			testBBonusLabel.text = testBBonusLabel.text.Replace("%bonus%", Settings.anonymousLoginBonus.value);
		});

		CollectionManager.DrawImage(coinsDecor, "coin_bank_05", null);
	}

	private void AbTestInit(int abId)
	{
		switch (abId)
		{
			// Test value 0 shows variant A and 1 shows variant B; any other value logs an
			// exception and leaves both hidden.
			case 0:
				testA.SetActive(true);
				break;
			case 1:
				testB.SetActive(true);
				break;
			default:
				DebugUtils.LogException("Unknown AbTest state");
				break;
		}
	}

	private void ResetAbState()
	{
		testA.SetActive(false);
		testB.SetActive(false);
	}

	public override void UpdatePanels(int sortingOrder)
	{
		base.UpdatePanels(sortingOrder);

		// Each particle renderer gets the window's sorting order plus one, e.g. 10 becomes 11, so
		// it sorts above the order passed to the base panels.
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].GetComponent<Renderer>().sortingOrder = sortingOrder + 1;
		}

	}
}
