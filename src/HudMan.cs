/*
 * Runs the in-game menu panel: it opens and closes it with animations, switches between its tabs
 * and relays the recharge and repair buttons to PlMan. Opening and closing go through the Open
 * setter. On close it saves settings; it also tells InvMan whether the menu is open and hides the
 * energy display and quick-eject button while it is. The slow animated path takes two MenuSwitch
 * calls: the first starts the animation and sets acting, and the next finishes the switch.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HudMan : MonoBehaviour
    {
    bool open;

    public Text tabText;
    public CanvasGroup energyLevel;
    public CanvasGroup QuickEjectBtn;

    Animator anim;
    [System.Serializable]
    public class Tab
        {
        public string title;
        public GameObject tab;
        }
    public List<Tab> tabs = new List<Tab>();

    [HideInInspector]
    public PlMan plman;

    /// <summary>
    /// True while a slow open or close animation is under way and the switch hasn't been finished.
    /// </summary>
    public bool acting;

    InvMan invMan
        {
        get
            {
            return gameObject.GetComponentInParent<InvMan>();
            }
        }

    bool Open
        {
        set
            {
            GetComponent<PlaySound>().ClearAllSounds();
            open = value;
            // Settings are saved only when the menu closes.
            if ( !open )
                {  GetComponentInParent<SaveMan>().SaveSettings();  }
            invMan.menuOpen = open;
            invMan.RefreshUI();

            energyLevel.alpha = open ? 0 : 1;
            QuickEjectBtn.alpha = open ? 0 : 1;
            QuickEjectBtn.interactable = !open;
            QuickEjectBtn.blocksRaycasts = !open;
            tabText.text = open ? "CLOSE" : "OPEN";
            }
        }

    public Text tabTitle
        {
        get
            {
            return transform.FindChild( "MenuWindow/Tabs/Title" ).GetComponent<Text>();
            }
        }

    public void SwitchTab( int i )
        {
        foreach ( Tab t in tabs )
            {
            t.tab.SetActive( false );
            }
        // Throws if i is outside the tab list.
        tabs[ i ].tab.SetActive( true );
        tabTitle.text = tabs[ i ].title;
        }

    public void SetOpen( int state )
        {
        // Any nonzero state opens the menu; zero closes it.
        Open = state != 0;
        }

    void Start()
        {
        anim = gameObject.GetComponent<Animator>();
        // Tab 1 is the default, and opening the menu returns to it.
        SwitchTab( 1 );
        }

    public bool fastSwitch
        {
        get
            {
            return GetComponentInParent<SaveMan>().gameSettings.fastMenu;
            }
        }
    public void MenuSwitch( bool state )
        {
        // Toggles only when the wanted state differs from the current one; during a slow open,
        // open is still false, so asking to open again completes it.
        if ( ( state && !open ) || ( !state && open ) )
            {  MenuSwitch();  }
        }
    public void MenuSwitch()
        {
        if ( !open )
            {
            SwitchTab( 1 );
            // A second call during a slow animation, or the fast-menu setting, jumps straight to
            // the end state.
            if ( acting || fastSwitch )
                {
                anim.Play( "OpenMenuFast" );
                acting = false;
                Open = true;
                }
            else
                {
                acting = true;
                // open stays false here until the next MenuSwitch call.
                anim.Play( "OpenMenu" );
                }
            }
        else
            {
            if ( acting || fastSwitch )
                {
                anim.Play( "Closed" );
                acting = false;
                Open = false;
                }
            else
                {
                acting = true;
                anim.Play( "CloseMenu" );
                }
            }
        }

    public void MenuClose()
        {
        anim.Play( "Closed" );
        Open = false;
        // Closes at once, without the two-step path, then calls ChangeInfo on InvMan.
        invMan.ChangeInfo();
        }

    public void MenuOpenFast()
        {
        if ( !open )
            {
            // Only acts when closed; it sets Open before starting the fast animation.
            Open = true;
            anim.Play( "OpenMenuFast" );
            }    
        }

    public void btnRecharge()
        {
        plman.Recharge( false );
        }

    public void btnRepair()
        {
        plman.Repair( false );
        }
    }
