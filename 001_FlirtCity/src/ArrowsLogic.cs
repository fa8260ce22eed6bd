/*
 * Hides arrow1 on the first tab and hides arrow2 once the visible tabs reach the last one; Start
 * sets the arrows for tab 0.
 */
using UnityEngine;

public class ArrowsLogic : MonoBehaviour
{
    public GameObject arrow1;
    public GameObject arrow2;
    private int currentTab;
    public int tabsCount = 1;
    public int visibleTabsCount;

    // Use this for initialization
    void Start()
    {
        OpenTab();
    }

    /// <summary>
    /// Only stores the index; the arrows keep their state until OpenTab runs again.
    /// </summary>
    void SetCurrentTab( int tab )
    {
        this.currentTab = tab;
    }

    void OpenTab()
    {
        if ( currentTab == 0 )
        {
            this.arrow1.SetActive( false );
        }
        else
        {
            this.arrow1.SetActive( true );
        }
        // With tabsCount 5 and visibleTabsCount 3, tab 2 gives 2+3 >= 5, so arrow2 hides.
        if ( currentTab + visibleTabsCount >= tabsCount )
        {
            this.arrow2.SetActive( false );
        }
        else
        {
            this.arrow2.SetActive( true );
        }
    }
}
