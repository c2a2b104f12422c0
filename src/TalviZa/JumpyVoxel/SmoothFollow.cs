using UnityEngine;

namespace TalviZa.JumpyVoxel
{
    public class SmoothFollow : MonoBehaviour
    {
        // The target we are following
        public Transform target;

        //stop camera if world is smaller than this
        public float heightToStop;

        // The distance in the x-z plane to the target
        public float distance = 10.0f;
        // the height we want the camera to be above the target
        public float height = 5.0f;

        public float heightDamping = 2.0f;
        public float rotationDamping = 3.0f;
        public Vector3 offset;

        Quaternion startRotation;

        void Start()
        {
            startRotation = transform.rotation;
        }

        // Place the script in the Camera-Control group in the component menu
        [AddComponentMenu("Camera-Control/Smooth Follow")]

        void LateUpdate()
        {
            // Following stops with no target, or once the target's local y drops below
            // heightToStop, for example while falling.
            if (!target || target.localPosition.y < heightToStop)
                return;

            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;

            // The Lerp factor is heightDamping * deltaTime. At 2 and 60 fps, each frame covers
            // 1/30 of the height gap.
            float currentHeight = transform.position.y;

            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            // Uses world forward rather than the target's facing, so the camera always sits on
            // world -z of the target.
            transform.position -= Vector3.forward * distance;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x + offset.x, currentHeight + offset.y, transform.position.z + offset.z);
        }

        /// <summary>
        /// LateUpdate never changes rotation, so this restores the rotation captured in Start.
        /// </summary>
        public void ResetCameraRotation()
        {
            transform.rotation = startRotation;
        }
    }
}
