/*
 * Optional parent transforms for spawned block objects. GetWantedParent uses BodyParent.
 */
using UnityEngine;

public class VoxelParenting : MonoBehaviour
{
    public Transform WheelParent;
    public Transform BodyParent;
}
