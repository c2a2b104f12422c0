/*
 * Trails the hero as a collision sweeper. While he stands on a platform it sits at x 0, y -80,
 * characterDistance along z from him. Each Floor object it hits makes PlatformManager spawn a new
 * platform, and that object is destroyed unless it is the hero's last landing spot.
 */
using TalviZa.JumpyVoxel;
using UnityEngine;

namespace TalviZa.JumpyVoxel
{
    public class PlatformDestroyer : MonoBehaviour
    {
        public Transform characterTransform;

        public float characterDistance;

        public PlatformManager platformManager;

        private void Start()
        {
            if (characterTransform == null)
            {
                // Requires an object tagged Player in the scene when no transform is assigned.
                characterTransform = GameObject.FindGameObjectWithTag("Player").transform;
            }
        }

        private void Update()
        {
            if (GameManager.touchingPlatform)
            {
                transform.position =
                    new Vector3(0, -80, characterTransform.position.z + characterDistance);
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.CompareTag("Floor"))
            {
                //generate new platform
                //end of the track
                platformManager.SpawnPlatform();

                // The last platform hit is kept because ReviveHero respawns the hero above it.
                if (GameManager.lastPlatformHit == null || collision.gameObject != GameManager.lastPlatformHit.gameObject)
                {
                    Destroy(collision.gameObject);
                }
            }
        }
    }
}
