using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace TalviZa.JumpyVoxel
{
    /// <summary>
    /// Builds the level track along local z from prefabs under Resources/Platforms/&lt;theme&gt;/.
    /// </summary>
    public class PlatformManager : MonoBehaviour
    {
        public GameObject[] platforms;
        public string resourceName;
        public Vector2 spawnDistanceRange;
        [SerializeField]
        private int startPlatformAmount; //total plataforms spawned when start only (start theme)
        public int levelPlatformCount; //total platforms to spawn
        public List<GameObject> plataformsSpawned; //total platforms spawned
        public GameObject flag;
        public int bonusPlatformEvery; //level bonus platform amount
        public int minimumPlatformCount; //minimum platform count

        private Transform lastPlatform; //this platform gets changed anytime a new platform is spawned
        private GameObject[] coinPacks; //big packs that we have
        private int platformCount; //platform quantity

        private void Awake()
        {
            // CreateCoins picks from these, so at least one prefab must exist under
            // Resources/Coinpacks.
            coinPacks = Resources.LoadAll<GameObject>("Coinpacks");
        }

        private void Start()
        {
            ChangeTheme();
        }

        private void ChangeTheme()
        {
            // Integer division: level 7, bonusPlatformEvery 3, minimum 5 gives 7/3 = 2, plus 5 = 7
            // platforms. bonusPlatformEvery must be non-zero.
            platformCount = Singleton<GameData>.Instance.CurrentLevel / bonusPlatformEvery + minimumPlatformCount;

            //get current theme
            resourceName = Singleton<GameData>.Instance.CurrentTheme.ToString();

            //delete plafomrs if there are few yet
            for (int i = 0; i < plataformsSpawned.Count; i++)
                Destroy(plataformsSpawned[i]);

            plataformsSpawned = new List<GameObject>();

            //call a models from all platforms missing resources
            platforms = Resources.LoadAll<GameObject>("Platforms/" + resourceName + "/");
            List<GameObject> availablePlatforms = new List<GameObject>();
            availablePlatforms.AddRange(platforms);

            //get current level
            int currentLevel = Singleton<GameData>.Instance.CurrentLevel;

            //verify if level is higher than needed, assing platforms to be created
            for(int i=0;i < availablePlatforms.Count;i++)
            {
                // Every prefab needs a Platform component. Entries are nulled and removed after
                // the loop, so indices stay valid while iterating.
                if (availablePlatforms[i].GetComponent<Platform>().levelRequired > currentLevel)
                    availablePlatforms[i] = null;
            }
            availablePlatforms.RemoveAll(obj => obj == null);

            //assing back list changed to array
            platforms = availablePlatforms.ToArray();

            //spawn platforms
            CreateFirstPlatform();
            // Extra iterations do nothing once platformCount is reached, because SpawnPlatform
            // checks the limit.
            for (int j = 0; j < startPlatformAmount; j++)
                SpawnPlatform();
        }

        public void CreateFirstPlatform()
        {
            // Always uses the first eligible prefab, so at least one must remain after filtering.
            GameObject newPlatform = Instantiate(platforms[0], transform);
            newPlatform.transform.localPosition = Vector3.zero;
            
            //first platform has scored filled so player doesn't scores on this platform
            newPlatform.GetComponent<Platform>().hasScored = true;

            lastPlatform = newPlatform.transform;

            plataformsSpawned.Add(newPlatform);
        }

        /// <summary>
        /// Create a new platform
        /// </summary>
        public void SpawnPlatform()
        {
            Debug.Log("Trying to spawn: " + plataformsSpawned.Count + " " + platformCount);

            // The count includes the first platform. With platformCount 7, at most 6 more are
            // spawned.
            if (plataformsSpawned.Count + 1 > platformCount)
                return;

            GameObject newPlatform = Instantiate(platforms[Random.Range(0, platforms.Length)], transform);

            // Next z = last z + last collider size.z + random gap. For example, z 10, size 4 and a
            // gap of 2..3 give 16..17.
            var blockSizeZ = lastPlatform.GetComponent<BoxCollider>().size.z;

            newPlatform.transform.localPosition = new Vector3(0f, 0f, lastPlatform.position.z + blockSizeZ + Random.Range(spawnDistanceRange.x, spawnDistanceRange.y));

            //current spawned platform
            lastPlatform = newPlatform.transform;

            plataformsSpawned.Add(newPlatform);

            //with this variable we control if the new platform spawned is the final one or not
            if (platformCount == plataformsSpawned.Count)
            {
                GameObject newFlag = Instantiate(flag, newPlatform.transform);
                newFlag.transform.localPosition = Vector3.zero;
                newFlag.transform.Translate(Vector3.up * 3.35f);

                //this is used mostly to platform to get distances and not run off
                newPlatform.GetComponent<Platform>().hasFlag = true;
                newPlatform.GetComponent<Platform>().flagPosition = newFlag.transform.position;

                if (newPlatform.GetComponent<MovablePlatform>() != null)
                    newPlatform.GetComponent<MovablePlatform>().enabled = false;
            }
            //else if ever the third platform spawned is not final one it will create random coins
            else if (plataformsSpawned.Count % 3 == 0)
                StartCoroutine(CreateCoins(newPlatform));
        }

        IEnumerator CreateCoins(GameObject platform)
        {
            //some time to always generate that coin on an empty space (because sometimes Unit will create them in middle platform)
            yield return new WaitForSeconds(0.2f);

            GameObject newCoin = Instantiate(coinPacks[Random.Range(0, coinPacks.Length)], platform.transform);

            newCoin.transform.localPosition = Vector3.zero;
            // World x is forced to 0 while y and z are kept.
            newCoin.transform.position = new Vector3(0, newCoin.transform.position.y, newCoin.transform.position.z);
            newCoin.transform.Translate(Vector3.up * 3.0f);
        }
    }
}
