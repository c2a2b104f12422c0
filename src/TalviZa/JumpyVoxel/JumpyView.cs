/*
 * Presents the hero: swaps in the body meshes of the selected character and spawns pooled effects
 * for the events JumpyHero reports. On death or victory it detaches the main camera from
 * SmoothFollow and glides it toward victoryCamera. While enabled it subscribes to
 * GameData.onHeroChanged, so a new selection reskins the hero at once.
 */
using System;
using DG.Tweening;
using Ez.Pooly;
using TalviZa.JumpyVoxel;
using UnityEngine;

namespace TalviZa.JumpyVoxel
{
    public class JumpyView : MonoBehaviour
    {
        public Animator myAnimator;
        public PlayerJumpType superJumpType;
        public MeshFilter[] bodyParts;
        public string heroName;
        public PlayerJumpType jumpType;
        public Transform flightFx;
        public Transform jumpFx;
        public Transform hitFx;

        public Transform stompFx;
        public Transform coinFx;
        public Camera mainCamera;
        public Camera victoryCamera;

        public bool moveCamera;

        private void OnEnable()
        {
            myAnimator = GetComponentInChildren<Animator>();
            // The animator and mesh filters are collected before SetupHero, which needs both.
            bodyParts = GetComponentsInChildren<MeshFilter>();
            
            SetupHero(Singleton<GameData>.Instance.SelectedHeroResource,(PlayerJumpType)Singleton<GameData>.Instance.SelectedJump);
            
            Singleton<GameData>.Instance.onHeroChanged += SetupHero;
        }

        private void OnDisable()
        {
            Singleton<GameData>.Instance.onHeroChanged -= SetupHero;
        }

        public void SetupHero(string charName, PlayerJumpType jumpType)
        {
            myAnimator.SetInteger("AirPose", (int)jumpType);

            Mesh[] meshes = Resources.LoadAll<Mesh>("Characters");

            foreach (MeshFilter bodyPart in bodyParts)
            {
                // Names are split on '_'. A mesh replaces a body part when their third segments
                // match and the mesh's second segment equals charName, so with charName JumpyMax a
                // mesh a_JumpyMax_Arm fills part b_c_Arm. Every name needs at least three
                // segments, and the last matching mesh wins.
                string[] bodyPartSplit = bodyPart.name.Split('_');

                for (int i = 0; i < meshes.Length; i++)
                {
                    string[] meshSplit = meshes[i].name.Split('_');

                    if (meshSplit[2] == bodyPartSplit[2] && meshSplit[1] == charName)
                    {
                        bodyPart.sharedMesh = meshes[i];
                    }
                }
            }
        }

        public void JumpFX()
        {
            Pooly.Spawn(jumpFx, transform.position, Quaternion.identity);
            Pooly.Spawn(flightFx, transform.position, Quaternion.identity, transform);
        }

        public void HitFX()
        {
            Pooly.Spawn(hitFx, transform.position, Quaternion.identity);
            myAnimator.Play("hero_collision_hitWall");
        }

        public void StompFX()
        {
            Pooly.Spawn(stompFx, transform.position, Quaternion.identity);
        }

        public void DoVictory()
        {
            // Integer Range excludes the maximum, so the pose is 1, 2 or 3; the camera move starts
            // one second later.
            myAnimator.SetInteger("victoryPose", UnityEngine.Random.Range(1, 4));
            Invoke(nameof(ChangeCameraToVictory), 1f);
        }

        public void DoDeath()
        {
            mainCamera.GetComponent<SmoothFollow>().enabled = false;
            moveCamera = true;
        }

        private void ChangeCameraToVictory()
        {
            mainCamera.GetComponent<SmoothFollow>().enabled = false;
            moveCamera = true;
        }

        public void CoinFX(Transform place)
        {
            Pooly.Spawn(coinFx, place.position, place.rotation);
        }

        private void Update()
        {
            if (moveCamera)
            {
                // Moves the camera 2% of the remaining gap each frame, so the approach depends on
                // frame rate: at 60 fps about 30% of the gap (0.98^60) remains after one second.
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position,
                    victoryCamera.transform.position, .02f);

                mainCamera.transform.rotation = Quaternion.Lerp(mainCamera.transform.rotation,
                    victoryCamera.transform.rotation, .02f);
            }
        }
    }
}
