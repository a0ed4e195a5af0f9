/*
 * Names where bundles were loaded from, web or streaming assets, or failure.
 */
using UnityEngine;
using KGFUtils;

public enum BundlesLoadingState
{
    web, streamingAssets, failed
}
