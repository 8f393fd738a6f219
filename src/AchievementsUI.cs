/*
 * Builds and shows the achievements screen. On Awake it clones a template row for each entry in
 * the achievement manager's offline list, and a delayed setup sizes the scroll area, hides the
 * template and parks the panel off screen. Opening and closing slide the panel with one shared
 * tween, and its finish callback is swapped for each direction. Rows and the manager's list are
 * matched by index, so unlock refreshes and language changes rewrite the rows in the order they
 * were built.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsUI : MonoBehaviour {

    public UILabel titleLbl;

	// Panels
	public TweenPosition achievementsTween;

    // Anchors
    public UIAnchor titleAnchor;
	public UIAnchor closeButtonAnchor;
    public UIAnchor centerAnchor;
    public UIAnchor topLeftScrollAnchor;

	public UIPanel scrollPanel;
	public UIGrid scrollGrid;

	public UISlicedSprite backgroundImg;

    // Panel objects
    public GameObject rootScrollPanelGO;
    public GameObject rootItemsListGO;
    public GameObject templateAchievementGO;

    private List<GameObject> achievementsGOList = new List<GameObject>();
	

	void Awake () {
		
		InitAchievementsList();
	}
    // Adjusts the panels after a short delay
    void Start()
    {
        Invoke("AdjustPanels", 0.4f);
    }

	void AdjustPanels()
	{
        EnableDisableAnchorsAchievements(false);

        topLeftScrollAnchor.enabled = false;

		// Resizes the slider panel to the dimensions that the background image actually is
		scrollPanel.clipRange = new Vector4(0,0,backgroundImg.cachedTransform.localScale.x-30,backgroundImg.cachedTransform.localScale.y*0.78f);
		// Each row is 100 units tall at the template's vertical scale, plus a 15-unit gap, so a
		// scale of 1 gives a cell height of 115.
		scrollGrid.cellHeight = (100 * templateAchievementGO.transform.localScale.y) + 15; // A "magic" number.

        // The rows were cloned in Awake while the template was still active, so hiding it here
        // leaves only the clones in the grid.
        NGUITools.SetActive(templateAchievementGO, false);

        rootItemsListGO.GetComponent<UIGrid>().Reposition();

        // The panel waits off screen at x = -4000 until OpenAchievements slides it in.
        achievementsTween.gameObject.transform.position = new Vector3(-4000, 0, 0);
	}	
    
	#region Add Achievements To Menu


	private void InitAchievementsList()
	{
		// Rows are added in the same order as the offline list, which lets the update methods
		// below find a row by its index.
		foreach (AchievementsOffline theData in RootManager.Instance.logroMngr.achievementOffline) 
		{		 
			GameObject achievementGO = Instantiate(templateAchievementGO) as GameObject;
            achievementGO.transform.parent = rootItemsListGO.transform;
            achievementGO.transform.localPosition = new Vector3(0, 0, -0.1f);
            achievementGO.transform.localScale = Vector3.one;
            
            // Achievement Icon
            Transform findObjTransform = achievementGO.transform.FindChild("Icon");
            findObjTransform.GetComponent<UISprite>().spriteName = theData.theImagePath;

            //check if achievement unlocked
            if(theData.unlocked != 0)
            {
                // Lock icon
                findObjTransform = achievementGO.transform.FindChild("IconLock");
                // The lock is only ever hidden, here and in UpdateAchievementsList, and is never
                // shown again.
                findObjTransform.gameObject.active = false;
            }

            // Description label
            findObjTransform = achievementGO.transform.FindChild("Label");
            findObjTransform.GetComponent<UILabel>().text = theData.theDescription;

            achievementsGOList.Add(achievementGO);
		}
	}

    private void UpdateAchievementsList()
    {
        int indexAchievement = 0;

        // Walks the offline list with a parallel index, so the list must keep the count and order
        // it had when the rows were built.
        foreach (AchievementsOffline theData in RootManager.Instance.logroMngr.achievementOffline)
        {            

            //check if achievement unlocked
            if (theData.unlocked != 0)
            {
                // Lock icon
                Transform findObjTransform = achievementsGOList[indexAchievement].transform.FindChild("IconLock");
                findObjTransform.gameObject.active = false;
            }
            indexAchievement++;
        }
    }

#endregion

    void OnLanguageChange(string theValue)
    {
        UpdateTextOnChange();
    }

    // We need this to 'wait', otherwise the Invoke is called multiple times if we're playing and r(restarting)e(pausing) the game multiple times.
    void UpdateTextOnChange()
    {
        Invoke("UpdateDelayed", .8f);
    }

    void UpdateDelayed()
    {
        // Translations are refreshed first so the descriptions copied below are already in the new
        // language.
        RootManager.Instance.logroMngr.UpdateAchievementsTranslation();

        int indexAchievement = 0;

        foreach (AchievementsOffline theData in RootManager.Instance.logroMngr.achievementOffline)
        {

            // Description label
            Transform findObjTransform = achievementsGOList[indexAchievement].transform.FindChild("Label");
            findObjTransform.GetComponent<UILabel>().text = theData.theDescription;
            
            indexAchievement++;
        }

        titleLbl.text = RootManager.Instance.languageManager.TextStrings["titleAchievements"];
    }

	/// <summary>
	/// The open tween names this method as its finish callback, so this parameterless form turns
	/// the anchors back on once the panel has slid in.
	/// </summary>
	void EnableDisableAnchorsAchievements()
	{
        EnableDisableAnchorsAchievements(true);

	}

    void EnableDisableAnchorsAchievements(bool theValue)
    {
        closeButtonAnchor.enabled = theValue;
        centerAnchor.enabled = theValue;
        titleAnchor.enabled = theValue;
    }

	#region Open/Close Screens


	void OpenAchievements()
	{

        // MENU
        achievementsTween.from = new Vector3(-(ScreenSize.CalculateScreenSize() + (ScreenSize.CalculateScreenSize() * 0.5f)), 0, 0);
		// The panel starts at minus one and a half screen sizes, so if CalculateScreenSize returns
		// 800 it slides from x = -1200 to 0.
		achievementsTween.to = Vector3.zero;

		achievementsTween.callWhenFinished = "EnableDisableAnchorsAchievements";
		
		achievementsTween.Reset();
		achievementsTween.enabled = true;
        
        UpdateAchievementsList();
	}

	
	void CloseAchievements()
	{
        // Anchors are switched off before sliding out, so only the tween moves the panel.
        EnableDisableAnchorsAchievements(false);
		achievementsTween.from = Vector3.zero;
		achievementsTween.to = new Vector3(-(ScreenSize.CalculateScreenSize() + (ScreenSize.CalculateScreenSize() * 0.5f)), 0, 0);
		achievementsTween.callWhenFinished = "ActiveMainMenu";
		
		achievementsTween.Reset();
		achievementsTween.enabled = true;
		
		RootManager.Instance.gameInMenus = false;
	}
	#endregion
}
