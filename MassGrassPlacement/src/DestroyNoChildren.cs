/*
 * Removes an object some time after it has no children left: while childless it counts down
 * DestroyDelay seconds, then either destroys the object after a further DestroyDelay or
 * deactivates it.
 */
using UnityEngine;

public class DestroyNoChildren : MonoBehaviour
{
    [Tooltip("If checked this object will be destroyed, otherwise it will be desctivated, after 'DestroyDelay' time.")]
    public bool DestoryObject = true;
    [Tooltip("Amount of time to wait before object is destroyed (in seconds).")]
    public float DestroyDelay = 5f;
    [SerializeField, Tooltip("Current number of active children attached to this object.")]
    private int ActiveChildrenRO;
    [SerializeField, Tooltip("Time remaining before object is destroyed (in seconds).")]
    private float DestroyCountdown;

    // Use this for initialization
    void Start()
    {
        DestroyCountdown = DestroyDelay;
    }

    // Update is called once per frame
    void Update()
    {
        CheckChildren();
    }

    void CheckChildren()
    {
        // childCount counts every direct child, whether active or not.
        ActiveChildrenRO = transform.childCount;

        if (ActiveChildrenRO <= 0)
        {
            // The countdown is not reset if children reappear, so time spent childless adds up
            // across gaps.
            if (DestroyCountdown > 0f)
            {
                DestroyCountdown -= Time.deltaTime;
            }
            else
            {
                if (DestoryObject)
                {
                    Destroy(gameObject, DestroyDelay);
                    Debug.Log(string.Format("Crash Site '{0}' destroyed!", name));
                }
                else
                {
                    // Deactivating stops Update, so nothing more happens until the object is
                    // re-enabled.
                    gameObject.SetActive(false);
                    Debug.Log(string.Format("Crash Site '{0}' deactivated!", name));
                }
            }
        }
    }
}
