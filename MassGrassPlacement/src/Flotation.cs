/*
 * Makes a submerged object rise and stay tethered. Below y = 0, each physics step eases an upward
 * impulse from InitialForce toward MaximumForce, scales the object with it and applies the water
 * current. A Vectrosity line joins AnchorPoint and MyTarget, and the object turns to line up with
 * the direction to the target.
 */
using UnityEngine;
using Vectrosity;

public class Flotation : MonoBehaviour
{
    public Transform LinesFolder;
    public Transform AnchorPoint;
    public Transform MyTarget;
    public Material LineMaterial;
    public Color LineColor;

    public bool DrawLine = true;

    public float MaximumForce = 5f;
    public float InitialForce = 0.2f;
    public float FloatScale = 2f;
    public float FloatForce = 0.2f;
    public float FloatTime = 10f;
    public float Damping = 50f;
    public float LineWidth = 1f;

    Vector3 v3Scale;
    float yVelocity;
    Quaternion MyRotation;
    Vector3[] ArcPoints;
    VectorLine MyLine;

    // Use this for initialization
    void Start()
    {
        FloatForce = InitialForce;

        ArcPoints = new Vector3[2];

        if (DrawLine)
        {
            // The line takes its name from the parent, so the object needs a parent when DrawLine
            // is set.
            MyLine = new VectorLine(transform.parent.name, ArcPoints, LineMaterial, LineWidth, LineType.Discrete, Joins.None);
            MyLine.AddNormals();
            MyLine.AddTangents();
            MyLine.material = LineMaterial;
            MyLine.SetColor(LineColor);
            MyLine.continuousTexture = false;
            MyLine.Draw3DAuto();
        }
    }

    void FixedUpdate()
    {
        UpdateLiftingForce();
        UpdateAnchorConnection();
    }

    void UpdateLiftingForce()
    {
        if (transform.position.y < 0f)
        {
            FloatForce = Mathf.SmoothDamp(FloatForce, MaximumForce, ref yVelocity, FloatTime);
            // At full force the uniform target scale is MaximumForce × FloatScale, 5 × 2 = 10 with
            // the defaults.
            v3Scale = new Vector3(FloatForce * FloatScale, FloatForce * FloatScale, FloatForce * FloatScale);

            transform.localScale = Vector3.Lerp(transform.localScale, v3Scale, Time.deltaTime);

            // Both forces need a Rigidbody on this object and a Currents instance.
            transform.GetComponent<Rigidbody>().AddForce(0f, FloatForce, 0f, ForceMode.Impulse);
            transform.GetComponent<Rigidbody>().AddForce(Currents.Instance.Current);
        }
    }

    void UpdateAnchorConnection()
    {
        if (AnchorPoint && MyTarget && DrawLine)
        {
            MyLine.points3[0] = AnchorPoint.position;
            MyLine.points3[1] = MyTarget.position;
            MyLine.SetColor(LineColor);
            MyLine.material = LineMaterial;
            MyLine.lineWidth = LineWidth;

            MyRotation = Quaternion.LookRotation(MyTarget.position - transform.position);
            // A quarter turn about X after LookRotation makes an axis other than forward face the
            // target.
            MyRotation = MyRotation * Quaternion.Euler(-90, 0, 0);

            // With a 0.02 s fixed step, Damping 50 gives a factor of 1, so the rotation snaps to
            // the target on each step.
            transform.rotation = Quaternion.Slerp(transform.rotation, MyRotation, Time.deltaTime * Damping);
        }
    }

    void OnDestroy()
    {
        VectorLine.Destroy(ref MyLine);
    }
}
