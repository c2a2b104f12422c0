// Stand-in for the Pooly pooling library: Spawn puts a copy of the prefab at the position and
// rotation, under the parent if one is given.
using UnityEngine;

namespace Ez.Pooly
{
    public static class Pooly
    {
        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            Transform copy = Object.Instantiate(prefab, position, rotation);
            if (parent != null)
            {
                copy.parent = parent;
            }

            return copy;
        }
    }
}
