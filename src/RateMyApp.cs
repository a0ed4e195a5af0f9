/*
 * Counts application starts in PlayerPrefs and shows a rate prompt on one of them. Either answer
 * hides the prompt and removes this component.
 */
using UnityEngine;

public class RateMyApp : MonoBehaviour {
    public Transform rateMyAppMenu;
    private int appStartsTimesN;
    private string playerPrefsName = "ApplicationStartTimesN";

    void Start()
    {
        rateMyAppMenu.gameObject.SetActive(false);
        appStartsTimesN = PlayerPrefs.GetInt(playerPrefsName);
        // The counter stops at 5.
        if (appStartsTimesN < 5) PlayerPrefs.SetInt(playerPrefsName, appStartsTimesN+1);
        // The value is read before the increment, so the prompt appears on the fourth start, when
        // the stored count is 3.
        if (appStartsTimesN == 3) ShowMenu();
    }
    void ShowMenu()
    {
        rateMyAppMenu.gameObject.SetActive(true);
    }
    public void Cancel()
    {
        rateMyAppMenu.gameObject.SetActive(false);
        Destroy(this);
    }

    public void Rate()
    {
        rateMyAppMenu.gameObject.SetActive(false);
        // Opens the store page for this app's bundle identifier.
        Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
        Destroy(this);
    }
}
