/*
 * Offers the rewarded-ad reward in exchange for shroomz instead. The price rises with each use in
 * the session.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseShroomzButton : MonoBehaviour {

    Text text;
    Animator animator;
    public static int numberOfUses = 0;
    public bool isActive = true;
    public int cost = 1;

    void Awake()
    {
        text = GetComponentInChildren<Text>();
        animator = GetComponent<Animator>();
    }
    void OnEnable()
    {
        // The price is 1, 3, 5 and so on for 0, 1, 2 earlier uses in this session.
        cost = GameManager.numberOfShroomzUsesSession * 2 + 1;
        // The button is affordable when the current count covers the price; e.g. 3 shroomz with a
        // cost of 3 is allowed.
        isActive = GameManager.currShroomzCount - cost >= 0;
        animator.SetBool("IsActive", isActive);
        text.text = "I WANT <size=48><b>"+cost+"</b></size> SHROOM"+(cost > 1 ? "Z" : string.Empty);
    }
    public void ShroomzButton()
    {
        if (!isActive) return;

        GameManager.currShroomzCount-=cost;
            // Grants the same reward as a finished rewarded ad.
            GameManager.RewardedAdsSuccess();
            GameManager.numberOfShroomzUsesSession++;
    }
}
