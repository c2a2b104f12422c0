/*
 * An empty behaviour with no members; it only marks the object it sits on.
 */
using UnityEngine;

namespace TalviZa.JumpyVoxel
{
    public class Checkpoint : MonoBehaviour
    {
    }
}
