/*
 * Switches the shop preview between the player view and the statistics view, and refreshes the
 * info panel, stats window and drawn bot. Init must run first; it starts in player view and shows
 * the statistics button only when the presenter allows it.
 */
using UnityEngine;
using botDrawerSystem;

public class ShopBotPreview : MonoBehaviour
{
    public ShopCurrentInfo shopCurrentInfo;
    public ParametersWindow paramsWindow;
    public GameObject[] StatisticObjects;
    public GameObject[] PlayerObjects;
    public GameObject statisticsButton;
    private UserBotDrawer mBotDrawer;
    private ShopPresenter mPresenter;

    public void Init(ShopPresenter presenter, UserBotDrawer botDrawer)
    {
        mPresenter = presenter;
        mBotDrawer = botDrawer;
        shopCurrentInfo.Init(mPresenter);
        paramsWindow.Init(mPresenter);
        setStatisticVisible(false);
        statisticsButton.SetActive(mPresenter.showStatisticsButton);
    }

    /// <summary>
    /// Uses the first player object as the toggle state, so PlayerObjects needs at least one entry.
    /// </summary>
    public void TurnStatisticWithPlayer()
    {
        setStatisticVisible(PlayerObjects[0].activeSelf);
    }

    private void setStatisticVisible(bool value)
    {
        for (int i = 0; i < StatisticObjects.Length; i++)
        {
            StatisticObjects[i].SetActive(value);
        }
        for (int i = 0; i < PlayerObjects.Length; i++)
        {
            PlayerObjects[i].SetActive(!value);
        }
        if (value == true)
        {
            paramsWindow.Open();
        }
        else
        {
            // Returning to the player view also refreshes the current info panel.
            paramsWindow.Close();
            shopCurrentInfo.UpdateData();
        }
    }

    public void UpdateAll()
    {
        paramsWindow.UpdateData();
        shopCurrentInfo.UpdateData();
        mBotDrawer.DrawBot(mPresenter.GetDisplayedItems());
    }

    public void OnItemTry(Item item)
    {
        shopCurrentInfo.OnItemTry(item);
    }

    public void OnItemUnTry()
    {
        shopCurrentInfo.OnItemUntry();
    }
}
