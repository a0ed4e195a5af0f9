/*
 * Shows and edits one bundle's options, kept in GameData under bundleName as a number whose
 * decimal digits act as flags: the second digit marks purchase and the third marks visibility.
 * Refresh runs on each enable, seeds a default of 100, and updates the Toggle and the two folder
 * objects. ToggleSwitch writes the visibility digit back and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneBundleIcon : MonoBehaviour {

    public string bundleName = "tiles_bundle_01";
    public GameObject[] sceneToggleFolders;
    public Toggle toggle;
    /// <summary>
    /// 0 - Not Purchased, 1 - Purchased
    /// </summary>
    public bool isPurchased;
    /// <summary>
    /// Visible state false - invisible, true - visible
    /// </summary>
    public bool isOn;

	// Use this for initialization
	void Start () {
		
	}
    private void OnEnable()
    {
        Refresh();
    }
    // Update is called once per frame
    void Update () {

    }
    public void ToggleSwitch(bool val)
    {
        // Only the third character is rewritten, so the other digits are kept; e.g. 110 with val
        // true becomes 111.
        char[] dataArr = GameData.GetValFromData(bundleName).ToString().ToCharArray();
        dataArr[2] = val == true ? '1' : '0';
        GameData.SetDataVal(bundleName, GameData.CharArrToString(dataArr));
        GameData.SaveData();
    }
    public void PurchaseButton()
    {
    }
    public void Refresh()
    {
        // Values under 100 have fewer than three digits, so they are replaced by 100, which means
        // not purchased and not visible.
        if(GameData.GetValFromData(bundleName) < 100) GameData.SetDataVal(bundleName, "100");

        isOn = GameData.GetValFromData(bundleName).ToString().ToCharArray()[2] == '1';
        toggle.isOn = isOn;
        isPurchased = GameData.GetValFromData(bundleName).ToString().ToCharArray()[1] == '1';
        Debug.Log("SceneBundleIcon => Refresh bundle options " + bundleName + " = " + GameData.GetValFromData(bundleName));
        // Folder 0 is shown while the bundle is not purchased, folder 1 once it is.
        sceneToggleFolders[0].SetActive(!isPurchased);
        sceneToggleFolders[1].SetActive(isPurchased);

    }
}
