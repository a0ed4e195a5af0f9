/*
 * Shows queued messages one at a time in a Text. The queue length goes to the Animator as
 * MessagesCount each pass so it can drive the display. Any code can queue text through the static
 * AddMesssage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class InGameMessage : MonoBehaviour {


    /// <summary>
    /// Static queue shared by every instance, with the oldest message at index 0.
    /// </summary>
    static List<string> messages = new List<string>();

    public Animator animator;
    public Text uiText;
    bool animatingNow = false;

    void Start () {
        animator = GetComponent<Animator>();
        uiText = GetComponent<Text>();
        uiText.text = string.Empty;
        StartCoroutine(CustomLoop());
	}
	
    public static void AddMesssage(string message)
    {
        messages.Add(message);
    }

    IEnumerator CustomLoop()
    {
        while (true)
        {

            animator.SetInteger("MessagesCount", messages.Count);

            if (messages.Count > 0)
            {
                uiText.text = messages[0];
                // The message stays listed for one second and is then removed; with the wait
                // below, each message takes about two seconds.
                yield return new WaitForSeconds(1f);
                messages.RemoveAt(0);
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
