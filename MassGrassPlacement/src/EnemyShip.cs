/*
 * Moves an AI vessel between random waypoints inside a square around the world origin, sized from
 * the active terrain. Each frame it turns toward the current waypoint with a pitch taken from the
 * smoothed depth value, eases speed and turn rate, moves forward, then may adjust depth, pick a
 * new waypoint when close and spin propellers. Trigger contact with Terrain- or Sub-tagged
 * colliders slows the ship and raises its depth target.
 */
using UnityEngine;

public class EnemyShip : MonoBehaviour
{
    public enum EnemyShipModes
    {
        Contact,
        Moving
    }
    [Header("Navigation...")]
    public EnemyShipModes       ShipMode;

    [System.Serializable]
    public class Movement
    {
        /// <summary>
        /// Duration is the SmoothDamp smoothing time, and Velocity is SmoothDamp's ref state, which
        /// must persist between frames.
        /// </summary>
        public float            Duration;
        public float            Maximum;
        public float            Minimum;

        public float            Current;
        public float            Target;
        public float            Velocity;
    }

    [System.Serializable]
    public class Propeller
    {
        public Transform        PropObject;
        public Vector3          Rotation;
    }
    
    [Header("Main Objects...")]
    // Drag special effects here to activate and control within script:
    public Transform            DustStorm;
    public bool                 UpdateEffects = true;
    public Propeller[]          Propellers;
   
    // Script debugging
    public bool                 ShowGizmos;

    public float                CurrentDepth;
    public Vector3              NextPoint;
    public Vector3              LastPoint;
    public Quaternion           Bearing;
    public float                Distance;
    public bool                 RecalculateNTPs;

    float                       TerSize;
    Vector3                     TargetPosition;
    bool                        Contact;
    
    [Header("Performance...")]
    public Movement             Speed;
    public Movement             Turn;
    public Movement             Depth;
    public Movement             Pitch;
    public Movement             Prop;

    [Header("Terrain...")]
    public float                TerrainSize = 2000f;
    public float                TerScale = 0.75f;
    
    [Header("NTPs...")]
    public float                HoverTime = 10f;
    public float                MinApproach = 50f;
    public bool                 Distance3D = true;
    public float                MaxDepth = -500f;
    public bool                 TerrainFollowing = true;

    // Use this for initialization
    void Start()
    {
        TerrainSize = Terrain.activeTerrain.terrainData.size.x;
        // With a 2000-unit terrain and TerScale 0.75, waypoints fall within ±750 on X and Z; Start
        // needs an active terrain.
        TerSize = TerrainSize / 2f * TerScale;

        LastPoint = transform.position;

        CalculateNTPs();
    }

    // Update is called once per frame
    void Update()
    {
        Quaternion bearing = Quaternion.LookRotation(NextPoint-transform.position, Vector3.up);

        // Depth.Current doubles as a pitch angle clamped to the pitch limits; negating it in
        // Bearing tilts the nose up for positive values.
        Pitch.Current = Mathf.SmoothDamp(Pitch.Current, Mathf.Clamp(Depth.Current, Pitch.Minimum, Pitch.Maximum), ref Pitch.Velocity, Pitch.Duration);
        Bearing = Quaternion.Euler(-Pitch.Current, bearing.eulerAngles.y, 0);
        
        if (Distance3D)
            Distance = Vector3.Distance(NextPoint, transform.position);
        else
            Distance = Helper.FlatDistance(NextPoint, transform.position);

        if (Contact)
            Speed.Target = Speed.Minimum;
        else
            Speed.Target = Speed.Maximum;

        Turn.Target = Turn.Maximum;

        Speed.Current = Mathf.SmoothDamp(Speed.Current, Speed.Target, ref Speed.Velocity, Speed.Duration);
        Turn.Current = Mathf.SmoothDamp(Turn.Current, Turn.Target, ref Turn.Velocity, Turn.Duration);

        TargetPosition = transform.position + transform.forward * Speed.Current * Time.deltaTime;

        // Speed.Duration serves as the Lerp factor, which Lerp clamps to 0–1, so a Duration of 0.5
        // covers half of this frame's forward step.
        transform.position = Vector3.Lerp(transform.position, TargetPosition, Speed.Duration);
        transform.rotation = Quaternion.Slerp(transform.rotation, Bearing, Turn.Current * Time.deltaTime);

        if (TerrainFollowing)
            UpdateDepth();

        // Waypoints have y = 0, so with Distance3D the ship's depth counts: at y = -500 the
        // distance is at least 500, and a MinApproach of 50 cannot be met from there.
        if (Distance < MinApproach || RecalculateNTPs == true)
            CalculateNTPs();

        if (UpdateEffects)
            SpecialEffects();
    }

    void UpdateDepth()
    {
        // With the default MaxDepth of -500, a ship at y = -520 switches to the Maximum target.
        if (Contact || CurrentDepth < MaxDepth)
            Depth.Target = Depth.Maximum;
        else
            Depth.Target = Depth.Minimum;

        Depth.Current = Mathf.SmoothDamp(Depth.Current, Depth.Target, ref Depth.Velocity, Depth.Duration*2);

        // The +10 bias means a Depth.Current of -10 gives no vertical step; higher values move the
        // ship along its own up axis and lower ones move it down.
        TargetPosition = transform.position + transform.up * (Depth.Current+10) * Time.deltaTime;

        transform.position = Vector3.Lerp(transform.position, TargetPosition, Depth.Duration * Time.deltaTime);

        // CurrentDepth is only refreshed here, so with TerrainFollowing off it keeps its last
        // value.
        CurrentDepth = transform.position.y;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Terrain" || col.tag == "Sub")
        {
            Contact = true;
            Depth.Target = Depth.Minimum;
            ShipMode = EnemyShipModes.Contact;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Terrain" || col.tag == "Sub")
        {
            Contact = false;
            Depth.Target = Depth.Maximum;
            ShipMode = EnemyShipModes.Moving;
        }
    }

    void CalculateNTPs()
    {
        if (RecalculateNTPs)
        {
            TerrainSize = Terrain.activeTerrain.terrainData.size.x;
            TerSize = TerrainSize / 2f * TerScale;
        }

        // LastPoint takes the previous waypoint, which replaces the position Start stored just
        // before the first call.
        LastPoint = NextPoint;
        float X = Random.Range(-TerSize, TerSize);
        float Y = 0;
        float Z = Random.Range(-TerSize, TerSize);
        NextPoint = new Vector3(X, Y, Z);
        
        RecalculateNTPs = false;
    }

    void SpecialEffects()
    {
        RaycastHit hit;

        if (DustStorm && Physics.Raycast(transform.position, -Vector3.up, out hit))
        {
            // Places the dust storm 2 units above the ground point directly below the ship, if the
            // downward ray hits.
            DustStorm.transform.position = new Vector3(transform.position.x, hit.point.y + 2, transform.position.z);
        }

        // Propeller speed follows the speed target's share of the maximum: Minimum 2 and Maximum
        // 10 during contact give 20% of Prop.Maximum.
        Prop.Target = Prop.Maximum * (Speed.Target / Speed.Maximum);
        Prop.Current = Mathf.SmoothDamp(Prop.Current, Prop.Target, ref Prop.Velocity, Prop.Duration);
            
        float R = Prop.Current * Time.deltaTime;

        if (Propellers.Length > 0)
        {
            foreach (Propeller prop in Propellers)
            {
                if (prop.PropObject)
                {
                    // Each axis of Rotation is scaled by Prop.Current and frame time, so it acts
                    // as degrees per second per unit of prop speed.
                    prop.PropObject.Rotate(prop.Rotation.x * R, prop.Rotation.y * R, prop.Rotation.z * R);
                }
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        if (ShowGizmos)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, NextPoint);
            Gizmos.DrawLine(transform.position, transform.position + Vector3.up * -100);
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(NextPoint, MinApproach);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(NextPoint, MinApproach);
        }
    }
}
