/*
 * Shows a five-entry high-score panel that slides in from the left over the menu and back out
 * again. It shares RootManager.Instance.gameInMenus as a lock: opening takes it so a repeat open
 * is ignored, and a normal close releases it. Start sets the title at once. 0.4 s later,
 * AdjustPanels disables the anchors, fills the list and parks the panel at world x −4000. The
 * anchors come back only when the slide-in finishes.
 */
using UnityEngine;

public class ScoresUI : MonoBehaviour
{
    public UILabel titleLbl;
    public TweenPosition scoresTween;

    public UILabel score1Lbl;
    public UILabel score1NameLbl;
    public UILabel score2Lbl;
    public UILabel score2NameLbl;
    public UILabel score3Lbl;
    public UILabel score3NameLbl;
    public UILabel score4Lbl;
    public UILabel score4NameLbl;
    public UILabel score5Lbl;
    public UILabel score5NameLbl;

    /// <summary>
    /// Anchors of every score widget, switched off before any slide and back on through
    /// EnableDisableAnchors.
    /// </summary>
    public UIAnchor topRightButtonAnchor;
    public UIAnchor centerAnchor;
    public UIAnchor scoreTitleAnchor;
    public UIAnchor scoreNameAnchor1;
    public UIAnchor scoreNameAnchor2;
    public UIAnchor scoreNameAnchor3;
    public UIAnchor scoreNameAnchor4;
    public UIAnchor scoreNameAnchor5;
    public UIAnchor scorePointsAnchor1;
    public UIAnchor scorePointsAnchor2;
    public UIAnchor scorePointsAnchor3;
    public UIAnchor scorePointsAnchor4;
    public UIAnchor scorePointsAnchor5;
    public UIAnchor achievementsBtnAnchor;

    void Start()
    {
        // Invoke finds AdjustPanels by name and runs it 0.4 s after Start.
        Invoke("AdjustPanels", 0.4f);

        titleLbl.text = RootManager.Instance.languageManager.TextStrings["titleScores"];
    }

    void AdjustPanels()
    {
        EnableDisableAnchorsScores(false);

        UpdateScoreList();

        // Parks the panel out of view to the left, the side its tweens use.
        scoresTween.gameObject.transform.position = new Vector3(-4000f, 0, 0);
    }

    void EnableDisableAnchors()
    {
        // A parameterless wrapper, so enabling the anchors can be named as scoresTween's finish
        // callback.
        EnableDisableAnchorsScores(true);
    }

    void EnableDisableAnchorsScores(bool theValue)
    {
        topRightButtonAnchor.enabled = theValue;
        achievementsBtnAnchor.enabled = theValue;
        centerAnchor.enabled = theValue;
        scoreTitleAnchor.enabled = theValue;
        scoreNameAnchor1.enabled = theValue;
        scoreNameAnchor2.enabled = theValue;
        scoreNameAnchor3.enabled = theValue;
        scoreNameAnchor4.enabled = theValue;
        scoreNameAnchor5.enabled = theValue;
        scorePointsAnchor1.enabled = theValue;
        scorePointsAnchor2.enabled = theValue;
        scorePointsAnchor3.enabled = theValue;
        scorePointsAnchor4.enabled = theValue;
        scorePointsAnchor5.enabled = theValue;
    }

    void OnLanguageChange(string theValue)
    {
        // The selected value is not used; the title is reread from whatever strings are loaded.
        UpdateTextOnChange();
    }

    void UpdateTextOnChange()
    {
        titleLbl.text = RootManager.Instance.languageManager.TextStrings["titleScores"];
    }

    void UpdateScoreList()
    {
        // Reads the first five entries, calling GetTable once per field, so the table must hold at
        // least five entries.
        score1Lbl.text = RootManager.Instance.scoreTableMngr.GetTable()[0].score.ToString();
        score1NameLbl.text = RootManager.Instance.scoreTableMngr.GetTable()[0].name;
        score2Lbl.text = RootManager.Instance.scoreTableMngr.GetTable()[1].score.ToString();
        score2NameLbl.text = RootManager.Instance.scoreTableMngr.GetTable()[1].name;
        score3Lbl.text = RootManager.Instance.scoreTableMngr.GetTable()[2].score.ToString();
        score3NameLbl.text = RootManager.Instance.scoreTableMngr.GetTable()[2].name;
        score4Lbl.text = RootManager.Instance.scoreTableMngr.GetTable()[3].score.ToString();
        score4NameLbl.text = RootManager.Instance.scoreTableMngr.GetTable()[3].name;
        score5Lbl.text = RootManager.Instance.scoreTableMngr.GetTable()[4].score.ToString();
        score5NameLbl.text = RootManager.Instance.scoreTableMngr.GetTable()[4].name;
    }

    void OpenLeaderBoards()
    {
        if (!RootManager.Instance.gameInMenus)
        {
            // Takes the lock before sliding in, so the menu's entry handlers ignore further taps.
            RootManager.Instance.gameInMenus = true;
            scoresTween.from = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            scoresTween.to = Vector3.zero;
            scoresTween.callWhenFinished = "EnableDisableAnchors";
            scoresTween.Reset();
            scoresTween.enabled = true;

            // The list is refreshed as the slide starts, so scores stored since AdjustPanels also
            // appear.
            UpdateScoreList();
        }
    }

    void CloseLeaderBoards()
    {
        // The anchors go off before the panel moves, and the lock is released at once.
        EnableDisableAnchorsScores(false);
        RootManager.Instance.gameInMenus = false;
        scoresTween.from = Vector3.zero;
        scoresTween.to = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
        // ActiveMainMenu is not a method of this class; MenuUI defines a method with that name
        // that slides the main buttons back.
        scoresTween.callWhenFinished = "ActiveMainMenu";
        scoresTween.Reset();
        scoresTween.enabled = true;
    }

    void CloseLeaderBoardsToOpenAchievements()
    {
        // Same slide-out, but the lock is kept and there is no finish callback, so the menu
        // buttons stay away.
        EnableDisableAnchorsScores(false);
        scoresTween.from = Vector3.zero;
        scoresTween.to = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
        scoresTween.callWhenFinished = string.Empty;
        scoresTween.Reset();
        scoresTween.enabled = true;
    }

    void OpenAchievements()
    {
        CloseLeaderBoardsToOpenAchievements();
    }
}
