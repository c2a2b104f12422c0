/*
 * Controls the player's hold-to-charge, release-to-jump character. In Update, a press on a floor
 * starts Charge, which ping-pongs chargeIntensity between 0 and 1 and feeds the LaunchArcRenderer
 * preview; a release calls Jump, which turns the charge into a velocity change and torque.
 * Collision callbacks set hasFloor, score each platform once and call Death on Death-tagged
 * objects, while trigger callbacks collect coins and start victory in a flag zone. Shared state
 * lives in GameManager statics (lastPlatformHit, touchingPlatform), which ReviveHero uses to
 * respawn.
 */
using System;
using DG.Tweening;
using Ez.Pooly;
using Heyzap;
using TalviZa.JumpyVoxel;
using UnityEngine;

namespace TalviZa.JumpyVoxel
{
    public class JumpyHero : MonoBehaviour
    {
        private JumpyView jumpView;

        [SerializeField]
        private Rigidbody myRigidbody;

        public float jumpTorque;
        public Vector3 jumpForce;

        // 1 is max
        [HideInInspector]
        public float chargeIntensity;

        public bool isCharging;

        public float minChargeIntensity;

        [HideInInspector]
        public const float maxChargeIntensity = 1f;

        [SerializeField]
        private Animator myAnimator;

        public float gravityIntensity;

        public Vector2 rotationStabilityRange;

        public Vector3 jumpRotationModifier;

        private bool hasFloor;

        public OnScore onScore;
        public OnVictory onVictory;
        public AudioSource audioSource;
        public LaunchArcRenderer lineArc;

        private bool hasWon;

        public Action onDeath;
        public Action onCoinPicked;

        public delegate void OnScore();

        public delegate void OnVictory();

        public float chargeSpeed = 1;

        public AudioClip[] heroSounds;

        private float chargeDirection = 1;

        private bool isInAir;

        private Checkpoint lastCheckpoint;

        private int currentLevel;

        private bool IsInAir
        {
            get => isInAir;
            set
            {
                isInAir = value;
                // Keeps the animator's inAir flag in step with the field, so assignments should go
                // through this property rather than isInAir.
                myAnimator.SetBool("inAir", value);
            }
        }

        private void Awake()
        {
            myRigidbody = GetComponent<Rigidbody>();
            lineArc = FindObjectOfType<LaunchArcRenderer>();
            //hero fx
            jumpView = GetComponent<JumpyView>();

            //gravity
            Physics.gravity = new Vector3(0, gravityIntensity, 0);

            // Physics.gravity has just been replaced for the whole scene with (0,
            // gravityIntensity, 0), so gravityIntensity must be negative to pull down. The arc and
            // this component start disabled, and Update runs only after other code enables the
            // hero.
            lineArc.enabled = false;
            enabled = false;

            currentLevel = Singleton<GameData>.Instance.CurrentLevel;
        }

        private void Update()
        {
            // eulerAngles.x lies in 0..360; WrapAngle turns it into a signed tilt, for example 350
            // into -10.
            float angle = WrapAngle(transform.rotation.eulerAngles.x);

            if (angle < -10 || angle > 10)
            {
                lineArc.enabled = false;
            }

            if (Input.GetMouseButtonDown(0) && hasFloor)
            {
                // A press while tilted more than 15 degrees straightens the hero instead of
                // starting a charge.
                if (angle < -15 || angle > 15)
                {
                    FixRotation();
                    return;
                }

                chargeIntensity = 0;
                isCharging = true;
                chargeDirection = 1;
            }

            if (Input.GetMouseButtonUp(0))
            {
                //jump
                if (isCharging)
                {
                    Jump();
                }

                isCharging = false;
            }

            if (isCharging)
            {
                Charge();
            }

            //DetectDeath
            if (transform.localPosition.y < -25)
            {
                // Below local y -25 the hero is off the track; Sleep stops the rigidbody so it no
                // longer falls.
                myAnimator.Play("space_death");
                Death();
                myRigidbody.Sleep();
            }
        }

        private void Jump()
        {
            if (!hasFloor)
            {
                return;
            }

            // Jump strength is the charge, floored at minChargeIntensity: with a minimum of 0.2, a
            // quick tap at 0.05 still jumps at 0.2.
            float jumpPower = chargeIntensity;

            if (chargeIntensity < minChargeIntensity)
            {
                jumpPower = minChargeIntensity;
            }

            if (jumpPower > 0.4f)
            {
                // Charges above 0.4 snap the body to the fixed jumpRotationModifier pose before
                // forces are applied; charges above 0.85 also flag the super-jump animation.
                transform.rotation = Quaternion.Euler(jumpRotationModifier);
            }

            if (jumpPower > 0.85f)
            {
                myAnimator.SetBool("isSuperJump", true);
            }

            // VelocityChange ignores mass, so velocity grows by exactly jumpForce × jumpPower:
            // jumpForce (0, 10, 5) at 0.5 adds (0, 5, 2.5).
            myRigidbody.AddForce(jumpForce * jumpPower, ForceMode.VelocityChange);

            //Apply some torque to make it more feel organic

            myRigidbody.AddTorque(new Vector3(jumpTorque * jumpPower, 0, 0));

            myAnimator.SetBool("isCharging", false);
            isCharging = false;
            IsInAir = true;
            lineArc.enabled = false;

            //FX

            if (chargeIntensity > .6f)
            {
                // The effect threshold uses the raw chargeIntensity, not the floored jumpPower.
                jumpView.JumpFX();
            }

            // heroSounds is indexed up to 7 in this class, so it needs at least eight clips;
            // integer Range(0, 2) picks 0 or 1.
            AudioManager.PlaySFX(heroSounds[UnityEngine.Random.Range(0, 2)]);
        }

        private void Charge()
        {
            if (!hasFloor)
            {
                return;
            }

            // The clamp and the direction flip run before this frame's step is added, so the value
            // can pass 0 or 1 by one step until the next call pulls it back. With chargeSpeed 1, a
            // full rise takes about one second.
            if (chargeIntensity < 0)
            {
                chargeIntensity = 0;
                chargeDirection = 1;
            }

            if (chargeIntensity > 1)
            {
                chargeIntensity = 1;

                Debug.Log("Changing Charge " + chargeIntensity);

                chargeDirection = -1;
            }

            chargeIntensity += Time.deltaTime * chargeSpeed * chargeDirection;

            myAnimator.SetBool("isCharging", true);

            // The trajectory preview shows only while the score is below 1 or on level 1 or lower.
            // Only the arc's speed is set here; its angle stays as configured.
            if (GameManager.finalScore < 1 || currentLevel <= 1)
            {
                float velocity = jumpForce.magnitude * chargeIntensity;

                if (velocity <= 2)
                {
                    velocity = 2;
                }

                lineArc.enabled = true;
                lineArc.velocity = jumpForce.magnitude * chargeIntensity;

                lineArc.RenderArc();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            string tag = collision.gameObject.tag;

            switch (tag)
            {
                case "Floor":

                    // Landing on a Floor records it as the respawn point and as the platform that
                    // PlatformDestroyer spares.
                    GameManager.lastPlatformHit = collision.gameObject.GetComponent<Platform>();

                    hasFloor = true;

                    CheckStability();

                    IsInAir = false;
                    myAnimator.SetBool("isSuperJump", false);

                    GameManager.touchingPlatform = true;

                    //fx
                    if (chargeIntensity > .6f)
                    {
                        jumpView.StompFX();
                    }

                    // Each platform scores once. hasScored is set only when an onScore handler
                    // exists, so a landing made before any handler subscribes can still score
                    // later.
                    if (!GameManager.lastPlatformHit.hasScored)
                    {
                        if (onScore != null)
                        {
                            onScore();
                            GameManager.lastPlatformHit.hasScored = true;
                            AudioManager.PlaySFX(heroSounds[2]);
                        }
                    }

                    break;

                case "Death":

                    jumpView.JumpFX();
                    AudioManager.PlaySFX(heroSounds[5]);
                    myAnimator.Play("hero_idle_CabecaEnterreda");
                    // A Death-tagged hit pins the hero upright at y -9 and makes the body
                    // kinematic, so physics no longer moves it.
                    Death();

                    transform.rotation = Quaternion.identity;

                    transform.localPosition = new Vector3(transform.position.x, -9, transform.position.z);

                    myRigidbody.isKinematic = true;
                    break;

                default:
                    jumpView.HitFX();
                    // Any other tag counts as a wall hit and plays clip 3 or 4.
                    AudioManager.PlaySFX(heroSounds[UnityEngine.Random.Range(3, 5)]);
                    break;
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            string tag = collision.gameObject.tag;

            switch (tag)
            {
                case "Floor":

                    GameManager.touchingPlatform = false;
                    // Leaving a floor blocks new charges and jumps until the next landing.
                    hasFloor = false;

                    break;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Coin"))
            {
                jumpView.CoinFX(other.transform);
                Destroy(other.gameObject);
                AudioManager.PlaySFX(heroSounds[UnityEngine.Random.Range(6, 8)]);
                Singleton<GameData>.Instance.AddCoins(1);

                onCoinPicked?.Invoke();
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("FlagZone"))
            {
                // This runs every physics step while the hero is inside the zone. A hero who
                // enters mid-air therefore wins once he lands on a flagged platform, and hasWon
                // keeps StartVictory to one call.
                if (!hasWon)
                {
                    if (GameManager.lastPlatformHit != null)
                    {
                        if (GameManager.lastPlatformHit.hasFlag)
                        {
                            if (!IsInAir)
                            {
                                hasWon = true;

                                StartVictory();
                            }
                        }
                    }
                }
            }
        }

        private void Death()
        {
            IsInAir = false;

            myAnimator.SetBool("isCharging", false);
            myAnimator.SetBool("isSuperJump", false);

            // With the collider off, no collision or trigger callbacks reach the hero until
            // ReviveHero turns it back on.
            GetComponent<Collider>().enabled = false;

            jumpView.DoDeath();

            onDeath?.Invoke();
        }

        public void ReviveHero()
        {
            // Revive handlers fire first, so MovablePlatform resets the platform before the hero
            // is placed above it.
            GameManager.onPlayerRevived?.Invoke();

            jumpView.mainCamera.GetComponent<SmoothFollow>().enabled = true;
            jumpView.mainCamera.GetComponent<SmoothFollow>().ResetCameraRotation();
            jumpView.moveCamera = false;
            myRigidbody.isKinematic = false;
            myAnimator.Play("hero_Jumpymax_idle");

            // Respawns the hero 4 units above the last floor he touched, which relies on a landing
            // having set GameManager.lastPlatformHit.
            transform.position = new Vector3(GameManager.lastPlatformHit.transform.position.x,
                GameManager.lastPlatformHit.transform.position.y + 4f, GameManager.lastPlatformHit.transform.position.z);

            transform.rotation = Quaternion.identity;
            myRigidbody.velocity = Vector3.zero;
            myRigidbody.angularVelocity = Vector3.zero;

            GetComponent<Collider>().enabled = true;
        }

        public void StartVictory()
        {
            onVictory?.Invoke();

            transform.rotation = Quaternion.identity;
            myRigidbody.velocity = Vector3.zero;
            myRigidbody.angularVelocity = Vector3.zero;

            GetComponent<Collider>().enabled = true;

            // Kinematic mode freezes the hero in place for the victory pose. isLastMatchVictory
            // then lets MainMenuScreen skip straight into the next game.
            myRigidbody.isKinematic = true;

            jumpView.DoVictory();

            Singleton<GameData>.Instance.isLastMatchVictory = true;
        }

        private void FixRotation()
        {
            transform.DORotate(Vector3.zero, 0.1f);
            myRigidbody.velocity = Vector3.zero;
            myRigidbody.angularVelocity = Vector3.zero;
            // After motion is cleared, an upward impulse of 2 lifts the hero off the floor while
            // the 0.1 s tween straightens him; because it is an impulse, its effect shrinks as
            // mass grows.
            myRigidbody.AddForce(new Vector3(0, 2, 0), ForceMode.Impulse);
        }

        private void CheckStability()
        {
            float angle = WrapAngle(transform.rotation.eulerAngles.x);

            // Only tilts strictly inside rotationStabilityRange are settled and straightened;
            // steeper landings keep their motion and may tumble.
            if (angle > rotationStabilityRange.x && angle < rotationStabilityRange.y)
            {
                myRigidbody.velocity = Vector3.zero;
                myRigidbody.angularVelocity = Vector3.zero;
                transform.DORotate(Vector3.zero, 0.1f);
            }
        }

        private static float WrapAngle(float angle)
        {
            // Maps the non-negative eulerAngles range to -180..180: 190 becomes -170, and 180
            // stays 180.
            angle %= 360;

            if (angle > 180)
            {
                return angle - 360;
            }

            return angle;
        }
    }
}
