/*
 * Copies the stored gyro sensitivity into the FirstPersonController's MouseLook once, then removes
 * itself.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

[RequireComponent (typeof (FirstPersonController))]
public class SetMouselookGyroSensetivity : MonoBehaviour {

	// Use this for initialization
	void Start () {
        MouseLook mouseLook = GetComponent<FirstPersonController>().m_MouseLook;
        mouseLook.XGyroSensitivity = TempData.gyroSens;
        // The vertical axis gets 60 percent of the horizontal value; e.g. 2 gives 1.2.
        mouseLook.YGyroSensitivity = TempData.gyroSens * 0.6f; 

        Destroy(this);
	}
	
}
