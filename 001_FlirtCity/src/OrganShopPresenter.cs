using System.Collections.Generic;
using Scene.History;

/// <summary>
/// The beauty shop: face parts by tab and the skin colours, tried on the character. In character
/// creation ("salonTut") it offers the free starting parts and the continue button keeps the look.
/// </summary>
public class OrganShopPresenter : ShopPresenter
{
	private const string SALON = "salon";
	private const string SALON_TUT = "salonTut";

	public SkinColorView skinColorView;

	protected override void OnSceneLoadFinish()
	{
		base.OnSceneLoadFinish();
		if (skinColorView != null)
		{
			skinColorView.Init(this);
			skinColorView.UpdateSlots(false);
		}
	}

	protected override EState GetStartState()
	{
		return characterCreationMode ? EState.OrganShopTut : EState.OrganShop;
	}

	protected override ShopTabsContent CreateTabsContent()
	{
		OrganTabsContent content = characterCreationMode ? new OrganTutTabsContent() : new OrganTabsContent();
		content.SetPlayer(player);
		return content;
	}

	protected override void OnShopStarted()
	{
		if (characterCreationMode)
		{
			CharacterCreationPresenter.instance.EnterOrganShop();
		}
	}

	public override SHData GetCurrentState()
	{
		return new SHData(characterCreationMode ? SALON_TUT : SALON);
	}

	public override void ApplyState(SHData a_state, bool a_sceneStart)
	{
		if (a_state == null)
		{
			return;
		}
		if (a_state.data == SALON_TUT || a_state.data == SALON)
		{
			characterCreationMode = a_state.data == SALON_TUT;
			return;
		}
		base.ApplyState(a_state, a_sceneStart);
	}

	public List<Item> GetSkinTabContent()
	{
		return ((OrganTabsContent)tabsContent).GetSkinTabContent();
	}

	protected override void OnModelChanged(bool onlySelection)
	{
		base.OnModelChanged(onlySelection);
		if (skinColorView != null)
		{
			skinColorView.UpdateSlots(true);
		}
	}
}
