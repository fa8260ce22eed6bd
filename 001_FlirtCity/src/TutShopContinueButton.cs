/*
 * A continue button for the shop. Init activates it and shows the tutor or the shop sub-button
 * depending on characterCreationMode. Only in that mode does it localize the presenter's label. A
 * press either goes to the presenter or triggers the scene's close button.
 */
using UnityEngine;

public class TutShopContinueButton : MonoBehaviour
{
    public UILabel buttonLabel;
    public GameObject tutorButton;
    public GameObject shopButton;

    private ShopPresenter mPresenter;

    public void Init(ShopPresenter presenter)
    {
        mPresenter = presenter;
        gameObject.SetActive(true);

        if (tutorButton != null)
        {
            tutorButton.SetActive(mPresenter.characterCreationMode);
        }
        
        if (shopButton != null)
        {
            shopButton.SetActive(!mPresenter.characterCreationMode);
        }
		
		if (mPresenter.characterCreationMode)
		{
            buttonLabel.text = Singleton<FCLocalization>.instance.GetStr(mPresenter.continueButtonLabel);
		}
    }
    public void ContinuePress()
    {
        if (mPresenter.characterCreationMode)
        {
            mPresenter.ContinueButtonPress();
        }
        else
        {
            // Outside character creation, a TopPanelCloseButton must exist in the scene.
            TopPanelCloseButton closeButton = FindObjectOfType<TopPanelCloseButton>();
            closeButton.OnCick();
        }
    }
}
