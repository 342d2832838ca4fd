/*
 * Orbits this object around target using mouse movement in LateUpdate, zooms with the scroll
 * wheel, and optionally pulls in when a line from the target to the camera crosses layer 14.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour
{

    public Transform target;
    public bool CheckDiatance;
    public float distance = 5.0f;
    public float xSpeed = 10.0f;
    public float ySpeed = 10.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceSpeed = 0.5f;
    public float distanceMin = 0.5f;
    public float distanceMax = 15f;

    public float hitOffset = 5.0f;

    private float x = 0.0f;
    private float y = 0.0f;

    // Use this for initialization
    void Start ()
    {
        // Starting from the current angles avoids a jump on the first frame.
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        if (GetComponent<Rigidbody>())
        {
            // Keeps physics from rotating the camera.
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    void LateUpdate ()
    {
        if (target)
        {
            // Yaw speed grows with distance: Mouse X of 1, xSpeed of 10 and distance of 5 add 1
            // degree.
            x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
            y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(y, x, 0);

            distance = Mathf.Clamp(distance - (Input.GetAxis("Mouse ScrollWheel") * distanceSpeed), distanceMin, distanceMax);

            RaycastHit hit;

            int mask = 0x1 << 14;

            if (Physics.Linecast(target.position, transform.position, out hit, mask))
            {
                if(CheckDiatance)
                {
                    // Shortens the distance by the gap beyond hitOffset, kept within the min–max
                    // range.
                    distance = Mathf.Clamp(distance - (hit.distance - hitOffset), distanceMin, distanceMax);
                }
            }

            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            // Places the camera distance units behind target along the rotated forward axis, so it
            // faces the target.
            Vector3 position = rotation * (negDistance) + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }

    /// <summary>
    /// Wraps by at most one turn, then clamps: -370 becomes -10, which stays -10 with limits of -20
    /// and 80.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
        {
            angle += 360F;
        }

        if (angle > 360F)
        {
            angle -= 360F;
        }

        return Mathf.Clamp(angle, min, max);
    }
}
