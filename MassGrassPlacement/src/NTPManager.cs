using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the navigation target points (NTPs) and reports the selected one's range, relative bearing
/// and elevation from the DSRV each frame. The newest target added is the one selected.
/// </summary>
public class NTPManager : MonoBehaviour
{
    public static NTPManager Instance;

    [System.Serializable]
    public class NTP
    {
        public string Ident;
        public Vector3 Position;
        public string Type;
    }

    public List<NTP> NTPs = new List<NTP>();

    public int Selected;            // Number of the selected target (1 = first), 0 = none
    public string Ident = string.Empty;
    public float Range;             // World units from the DSRV
    public float RelativeBearing;   // Degrees off the DSRV's heading (-180..180)
    public float Elevation;         // Degrees above (+) or below (-) the DSRV

    void Awake()
    {
        Instance = this;
    }

    public void AddNTP(string ident, Vector3 position, string type)
    {
        NTPs.Add(new NTP { Ident = ident, Position = position, Type = type });
        Selected = NTPs.Count;
    }

    void Update()
    {
        if (Selected < 1 || Selected > NTPs.Count || !DSRV_Controller.Instance)
        {
            Ident = string.Empty;
            Range = RelativeBearing = Elevation = 0f;
            return;
        }

        NTP target = NTPs[Selected - 1];
        Transform dsrv = DSRV_Controller.Instance.transform;

        Ident = target.Ident;
        Range = Vector3.Distance(dsrv.position, target.Position);

        float bearing = Helper.GetBearing(new Vector2(dsrv.position.x, dsrv.position.z), new Vector2(target.Position.x, target.Position.z));
        RelativeBearing = Helper.ClampHeading(bearing - dsrv.eulerAngles.y + 180f, 0f, 360f) - 180f;

        Elevation = Mathf.Atan2(target.Position.y - dsrv.position.y, Helper.FlatDistance(target.Position, dsrv.position)) * Mathf.Rad2Deg;
    }
}
