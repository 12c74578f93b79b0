/*
 * Declares a component with no fields or behaviour.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class IAPSubControllerScript : MonoBehaviour
{
}
