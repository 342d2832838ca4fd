using UnityEngine;

/// <summary>
/// Third person follow camera: keeps Distance behind and Height above its target and looks at it.
/// When something on the Mask layers lies between the target and the corners of the camera's near
/// clip plane, the camera moves in to the nearest hit.
/// </summary>
public class TPAvoidanceCamera : MonoBehaviour
{
    public Transform target;
    public float Distance = 10f;
    public float Height = 3f;
    public int Mask = ~(1 << 2);
    public bool Blocked;

    void LateUpdate()
    {
        if (!target)
            return;

        Vector3 desired = target.position - target.forward * Distance + Vector3.up * Height;

        Helper.ClipPlanePoints clip = Helper.ClipPlaneAtNear(desired);
        Vector3[] corners = { clip.UpperLeft, clip.UpperRight, clip.LowerLeft, clip.LowerRight, desired };
        float nearest = float.PositiveInfinity;
        RaycastHit hit;

        foreach (Vector3 corner in corners)
        {
            if (Physics.Linecast(target.position, corner, out hit, Mask) && hit.distance < nearest)
                nearest = hit.distance;
        }

        Blocked = nearest < float.PositiveInfinity;
        if (Blocked)
            desired = target.position + (desired - target.position).normalized * nearest;

        transform.position = desired;
        transform.rotation = Quaternion.LookRotation(target.position - transform.position);
    }
}
