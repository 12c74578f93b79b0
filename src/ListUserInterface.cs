using UnityEngine;

/// <summary>
/// Binds the item at index to a row object handed out by ListManager or ListManagerDynamic.
/// </summary>
public interface ListUserInterface
{
    void updatePrefab(int index, GameObject row);
}
