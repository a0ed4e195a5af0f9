/*
 * Passes any trigger entry on to camSwitcher, along with this object's numb value.
 */
using UnityEngine;

public class CamSwitcher_Trigger : MonoBehaviour
{

    public CamSwitcher camSwitcher;
    public int numb;
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter()
    {
        camSwitcher.Trigger(numb);
    }
}
