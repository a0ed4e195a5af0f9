/*
 * Moves the Inspector-assigned prefab lists and layer mask into static fields in Awake, so
 * spawning code can read them without a reference to this component.
 */
using UnityEngine;

public class SpawnerPrefabs : MonoBehaviour {

    /// <summary>
    /// -1 sets every bit, so the default mask includes all layers.
    /// </summary>
    public LayerMask maskPublic = -1;
    public Transform[] obstaclesPublic = new Transform[0], smilesPublic = new Transform[0], shroomzPublic = new Transform[0], powerUpsPublic = new Transform[0];

    public static LayerMask mask;
    public static Transform[] obstacles, smiles, shroomz, powerUps;

	// Use this for initialization
	void Awake () {
        obstacles = obstaclesPublic;
        // Each instance array is emptied once its contents are published statically.
        obstaclesPublic = new Transform[0];
        smiles = smilesPublic;
        smilesPublic = new Transform[0];
        shroomz = shroomzPublic;
        shroomzPublic = new Transform[0];
        powerUps = powerUpsPublic;
        powerUpsPublic = new Transform[0];
        mask = maskPublic;
    }	
}
