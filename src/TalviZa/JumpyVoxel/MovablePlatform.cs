/*
 * Moves a platform in one of three ways and carries the hero with it. TIMED_FELL waits for the
 * hero's touch, blinks and trembles, and after delayToStart translates along local up at speed
 * units per second. UP_AND_DOWN and FRONT_AND_BACK move from the start and reverse every
 * alternateTime seconds. While the two are in contact, the hero's transform is translated by the
 * same amount each step. flagStop freezes all motion, and a player revive returns the platform the
 * hero respawns on to its start position.
 */
using System.Collections;
using TalviZa.JumpyVoxel;
using UnityEngine;

namespace TalviZa.JumpyVoxel
{
    public class MovablePlatform : MonoBehaviour
    {
        public enum MoveType
        {
            TIMED_FELL,
            UP_AND_DOWN,
            FRONT_AND_BACK
        }

        public float delayToStart;

        public MoveType moveType;
        private bool fellDown;

        public float speed;
        public float alternateTime;
        public float trembleSpeed;
        public float trembleIntensity;

        private Transform heroTransform;
        private float moveDirection = -1f;

        private Vector3 startPosition;

        private bool moveUpAndDown;
        private bool moveFrontAndBack;
        public MaterialChange changeMaterial;

        private bool flagStop;

        private bool hasFlag;

        private Collider[] colliders;

        private bool platformDisabled;

        private void Start()
        {
            changeMaterial = GetComponent<MaterialChange>();

            // Requires a Platform component on the same object.
            hasFlag = GetComponent<Platform>().hasFlag;
            StartCoroutine(StartMove());

            colliders = GetComponentsInChildren<Collider>();
        }

        private void ResetToDefault()
        {
            if (GameManager.lastPlatformHit.transform == null)
            {
                return;
            }

            if (changeMaterial != null)
            {
                changeMaterial.BlinkTexture(false);
            }

            // Platforms that carry a flag always freeze on revive.
            if (hasFlag)
            {
                flagStop = true;
            }

            Debug.Log("REseting to default" + transform.name + " " + GameManager.lastPlatformHit.transform.name);

            // Only the platform the hero respawns above is reset: all its coroutines stop, it
            // returns to startPosition, and Update is disabled so it stays still.
            if (GameManager.lastPlatformHit.transform == transform)
            {
                StopAllCoroutines();
                flagStop = true;
                transform.position = startPosition;
                enabled = false;
                trembleSpeed = 0;
                trembleIntensity = 0;
            }
        }

        private void OnDestroy()
        {
            GameManager.onPlayerRevived -= ResetToDefault;
        }

        private IEnumerator StartMove()
        {
            // The revive handler is subscribed here and removed in OnDestroy, so it stays attached
            // even if the movement below never starts.
            GameManager.onPlayerRevived += ResetToDefault;

            yield return new WaitForSeconds(.1f);

            if (!enabled)
            {
                yield break;
            }

            // The 0.1 s wait lets Platform's 0.01 s random offset land first, so startPosition
            // includes that offset and a reset returns to the offset spot.
            startPosition = transform.position;

            switch (moveType)
            {
                case MoveType.UP_AND_DOWN:
                    moveUpAndDown = true;
                    StartCoroutine(AlternateDirection());
                    break;
                case MoveType.FRONT_AND_BACK:
                    moveFrontAndBack = true;
                    StartCoroutine(AlternateDirection());
                    break;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (flagStop)
            {
                return;
            }

            if (collision.gameObject.CompareTag("Player"))
            {
                heroTransform = collision.gameObject.transform;

                // A flagged platform freezes on the hero's first touch and ignores later contacts.
                if (hasFlag)
                {
                    flagStop = true;
                    return;
                }

                switch (moveType)
                {
                    case MoveType.TIMED_FELL:

                        if (!hasFlag)
                        {
                            // TIMED_FELL platforms need a MaterialChange component here.
                            changeMaterial.BlinkTexture(true);
                        }

                        StartCoroutine(GoDown());
                        break;
                }
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                heroTransform = null;
            }
        }

        private IEnumerator GoDown()
        {
            StartCoroutine(Tremble());

            yield return new WaitForSeconds(delayToStart);

            // Tremble keeps running after the delay, so the platform shakes while it moves.
            fellDown = true;
        }

        private void Update()
        {
            if (flagStop)
            {
                return;
            }

            if (fellDown)
            {
                if (heroTransform != null)
                {
                    heroTransform.Translate(Vector3.up * speed * Time.deltaTime);
                }

                // Translate defaults to local space, so up and forward follow each object's own
                // rotation.
                transform.Translate(Vector3.up * speed * Time.deltaTime);
            }

            if (moveUpAndDown)
            {
                if (heroTransform != null)
                {
                    heroTransform.Translate(Vector3.up * speed * moveDirection * Time.deltaTime);
                }

                // Example: speed 2 with moveDirection -1 moves 2 units per second down for
                // alternateTime seconds, then up. moveDirection starts at -1, so the first leg
                // runs down or back.
                transform.Translate(Vector3.up * speed * moveDirection * Time.deltaTime);
            }

            if (moveFrontAndBack)
            {
                if (heroTransform != null)
                {
                    heroTransform.Translate(Vector3.forward * speed * moveDirection * Time.deltaTime);
                }

                transform.Translate(Vector3.forward * speed * moveDirection * Time.deltaTime);
            }

            // A platform that drops below local y -20 is parked at y 20 and frozen.
            if (transform.localPosition.y < -20f)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, 20f, transform.localPosition.z);

                flagStop = true;
            }
        }

        private IEnumerator Tremble()
        {
            float negative = 1;

            while (true)
            {
                if (!enabled)
                {
                    yield break;
                }

                yield return new WaitForSeconds(trembleSpeed);
                // Each step alternates between +trembleIntensity and -trembleIntensity, so the
                // offsets cancel over every two steps. The enabled check runs before the wait, so
                // a disable takes effect at the next step.
                transform.Translate(Vector3.up * trembleIntensity * negative);

                if (heroTransform != null)
                {
                    heroTransform.Translate(Vector3.up * trembleIntensity * negative);
                }

                negative *= -1;
            }
        }

        private IEnumerator AlternateDirection()
        {
            while (true)
            {
                yield return new WaitForSeconds(alternateTime);
                // Loops until StopAllCoroutines runs or the object is disabled or destroyed.
                moveDirection = moveDirection * -1;
            }
        }
    }
}
