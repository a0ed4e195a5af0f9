/*
 * Contract for poolable objects: they report a power-up type and can be activated or deactivated.
 */
using UnityEngine;

public interface IPoolable
{

    PowerUpType PowerUpType { get; }

    void Activate();
    void Deactivate();
}
