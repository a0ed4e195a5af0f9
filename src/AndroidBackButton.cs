/*
 * Makes the Escape key, which Unity also reports for the Android back button, press the Button on
 * this same object.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AndroidBackButton : MonoBehaviour {


    Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
    }
    // Update is called once per frame
    void Update()
    {
        // With no Button on this object the key is ignored.
        if (button != null)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                button.onClick.Invoke();
        }
    }
}
