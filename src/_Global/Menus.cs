/*
 * Switches the screen between an overlay and several editor pages, showing one at a time. Button
 * presses each frame request a page through SetPage, which hides everything and then shows the
 * chosen one. Asking for the page already open falls back to the overlay, as does asking for the
 * main menu while another page is open when that preference is set. An optional idle timer returns
 * to the overlay, and a static instance lets other code switch pages.
 */
using UnityEngine;
using TMPro;
using Rewired.UI.ControlMapper;

public class Menus : MonoBehaviour
{
    public GameObject overlayGUI;
    public ControlMapper controlsEditor;
    public GameObject playlistEditor;
    public GameObject numbersEditor;
    public GameObject prefencesEditor;
    public GameObject cheatsEditor;
    public GameObject mainMenu;
    public TVGuide guide;
    
    /// <summary>
    /// Set in Start; SwitchPage does nothing before then, while CurrentPage reads it directly.
    /// </summary>
    public static Menus Current;
    
    public bool mainMenuClosesOtherMenus;
    public float timeSinceInput;
    
    public float hideTime = 10f;
    
    public static MenuPage CurrentPage
    {
        get
        {
            return Current.currentPage;
        }
        set
        {
            Current.currentPage = value;
        }
    }

    public MenuPage currentPage;

    void Start()
    {
        Current = this;

        HideMenus();
        SetPage(MenuPage.OVERLAY);
        
        mainMenuClosesOtherMenus = PPrefs.GetBool("MainMenuClosesOtherMenus", true);
        // The stored default of 0 replaces the field's 10, and a value of 0 or less turns the idle
        // timeout off.
        hideTime = PPrefs.GetFloat("MenuHideTime", 0f);
    }

    void Update()
    {
        HandleMenuPageInput();
        
        // Only mouse clicks, scrolling and page changes reset the timer; other input does not.
        if(hideTime > 0)
        {
            // Timeout check
            timeSinceInput += Time.deltaTime;

            if (timeSinceInput >= hideTime)
            {
                // This also fires while already on the overlay; since currentPage is OVERLAY then,
                // it just shows the overlay again.
                SetPage(MenuPage.OVERLAY);
                timeSinceInput = 0;
            }
            
            // Mouse usage check
            if(Input.GetMouseButtonDown(0) || Input.mouseScrollDelta != Vector2.zero)
            {
                timeSinceInput = 0;
            }
        }
    }

    public static void SwitchPage(MenuPage newPage)
    {
        if(Current != null)
        {
            Current.SetPage(newPage);
        }
    }

    public void HideMenus()
    {
        controlsEditor.Close(true);
        playlistEditor.SetActive(false);
        numbersEditor.SetActive(false);
        prefencesEditor.SetActive(false);
        cheatsEditor.SetActive(false);
        mainMenu.SetActive(false);

        guide.Close();
        
        overlayGUI.SetActive(false);
    }
    void HandleMenuPageInput()
    {

        // Each button calls SetPage in this order, so two buttons pressed in one frame both apply,
        // with the later one acting on the page the earlier one chose.
        if (RW.Input.GetButtonDown("closeMenu")) SetPage(MenuPage.OVERLAY);
        if (RW.Input.GetButtonDown("editControls")) SetPage(MenuPage.CONTROLS);
        if (RW.Input.GetButtonDown("editChannel")) SetPage(MenuPage.PLAYLIST);
        if (RW.Input.GetButtonDown("editNumbers")) SetPage(MenuPage.NUMBERS);
        if (RW.Input.GetButtonDown("editPreferences")) SetPage(MenuPage.PREFERENCES);
        if (RW.Input.GetButtonDown("editCheats")) SetPage(MenuPage.CHEATS);
        if (RW.Input.GetButtonDown("menu")) SetPage(MenuPage.MAIN);
        if (RW.Input.GetButtonDown("guide")) SetPage(MenuPage.GUIDE);
    }

    public void SetPage(MenuPage page)
    {
        Debug.Log("SetPage: " + page.ToString());
        // The toggle rules apply only from a non-overlay page; from the overlay, every request
        // opens its page. Example: with the playlist open, PLAYLIST closes it to the overlay, and
        // so does MAIN if mainMenuClosesOtherMenus is set.
        if (currentPage != MenuPage.OVERLAY)
        {
            //Close same page.
            if (page == currentPage)
            {
                Debug.Log("Same Page Close");
                page = MenuPage.OVERLAY;
            }
            
            // Close any open pages when going to main menu
            if(page == MenuPage.MAIN && mainMenuClosesOtherMenus)
            {
                Debug.Log("Main Menu Close");
                page = MenuPage.OVERLAY;
            }
        }

        // Any page change counts as input for the idle timer.
        timeSinceInput = 0f;
        currentPage = page;
        // Everything, the overlay included, is hidden before the switch below shows only the
        // chosen page.
        HideMenus();

        switch (page)
        {
            case MenuPage.OVERLAY:
                overlayGUI.SetActive(true);
                break;
            case MenuPage.CONTROLS:
                controlsEditor.Open();
                break;
            case MenuPage.PLAYLIST:
                playlistEditor.SetActive(true);
                playlistEditor.GetComponent<PlaylistEditor>().SyncOpen();
                break;
            case MenuPage.NUMBERS:
                numbersEditor.SetActive(true);
                break;
            case MenuPage.PREFERENCES:
                prefencesEditor.SetActive(true);
                break;
            case MenuPage.CHEATS:
                cheatsEditor.SetActive(true);
                break;
            case MenuPage.MAIN:
                mainMenu.SetActive(true);
                break;
            case MenuPage.GUIDE:
                guide.Open();
                break;
            default:
                break;
        }
        
        // Hide pointer if not needed
        MousePointer.Auto();
    }
}
