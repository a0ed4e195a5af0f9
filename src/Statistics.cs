/*
 * On each enable, writes the current run distance, best distance, run time, best time and
 * collision count into five Text fields, replacing whatever follows the last '=' in each.
 */
using UnityEngine;
using UnityEngine.UI;

public class Statistics : MonoBehaviour {

    public Text[] textFields = new Text[0];

	// Use this for initialization
	void Start () {
		
	}
	void OnEnable () {

        AddText(textFields[0], GameManager.runDistance.ToString());
        AddText(textFields[1], GameData.GetValFromData("RunDistanceHigh").ToString());
        AddText(textFields[2], GameManager.runTime.ToString());
        AddText(textFields[3], GameData.GetValFromData("RunTimeHigh").ToString());
        AddText(textFields[4], GameManager.collisionsCount.ToString());
    }

    void AddText(Text startText, string valueText)
    {
        string textOut = startText.text;
        // Text before the last '=' is kept as the label; e.g. "Time =12" with the value 30 becomes
        // "Time = 30".
        int symbolN = textOut.LastIndexOf("=");
        textOut = textOut.Remove(symbolN);
        textOut = textOut.Insert(symbolN, "= " + valueText);
        startText.text = textOut;
    }
}
