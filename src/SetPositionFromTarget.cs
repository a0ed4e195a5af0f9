/*
 * Moves this object onto target every step, either in the physics step or in the frame update, as
 * useFixedUpdate selects.
 */
using UnityEngine;

public class SetPositionFromTarget : MonoBehaviour {

    public Transform target;
    /// <summary>
    /// Exactly one of FixedUpdate and Update does the copy.
    /// </summary>
    public bool useFixedUpdate = true;
	
	// Update is called once per frame
	void FixedUpdate () {
        if (!useFixedUpdate) return;

        SetPosition();
    }
	void Update () {
        if (useFixedUpdate) return;
      
        SetPosition();
    }
    void SetPosition()
    {
        transform.position = target.transform.position;
    }
}
