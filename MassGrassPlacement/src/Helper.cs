/*
 * Static helpers shared with the HUD: unit conversions between meters, feet, km/h and degrees;
 * latitude/longitude text built from world x and z; angle wrapping; time formatting; horizontal
 * distance, bearing and camera near-plane corners. The conversion factors are public static
 * fields, so changing one changes the results for every caller.
 */
using UnityEngine;
using System;


public static class Helper
{
    // -  Our conversion factors for various input...  - //
    public static float PositionFactor = 5000f;             // Lat/Lng
    public static float FeetPerMeter = 3.28084f;            // Depth/Altitude
    /// <summary>
    /// M2D divides both axes by this factor, not only latitude.
    /// </summary>
    public static float MetersPerDegree = 111321;           // Latitude (North/South)
    public static float Kph2Mph = 0.621371f;                // Speed


    // -  Main viewport / Frustum struct
    public struct ClipPlanePoints
    {
        public Vector3 UpperLeft;
        public Vector3 UpperRight;
        public Vector3 LowerLeft;
        public Vector3 LowerRight;
    }


    /// <summary>
    /// Inputs are scaled to meters and then turned into degrees: PosZ = 22.26 gives 111300 / 111321
    /// ≈ 1.00° N.
    /// </summary>
    public static string LatLngPosition(float PosZ, float PosX)
    {
        string TempStr1 = string.Empty;
        string TempStr2 = string.Empty;


        PosX *= PositionFactor;     // Longitude
        PosZ *= PositionFactor;     // Latitude
        PosX = M2D(PosX);
        PosZ = M2D(PosZ);


        // The sign picks the hemisphere letter, with zero counting as E or N. Only the magnitude
        // is printed, with two decimals.
        if (PosX < 0.0f)
        {
            TempStr2 = "W"; // Longitude
        }
        else
        {
            TempStr2 = "E";
        }


        if (PosZ < 0.0f)
        {
            TempStr1 = "S"; // Latitude
        }
        else
        {
            TempStr1 = "N";
        }


        PosX = Mathf.Abs(PosX);
        PosZ = Mathf.Abs(PosZ);


        return string.Format ("{0} {1:00.00}° / {2} {3:00.00}°", TempStr1, PosZ, TempStr2, PosX);
    }


    /// <summary>
    /// Returns only the magnitude in degrees; callers pair it with LatLngNSEW for the letter.
    /// </summary>
    public static float LatLngPosition(float Pos)
    {
        Pos *= PositionFactor;     // Longitude
        Pos = M2D(Pos);

        Pos = Mathf.Abs(Pos);


        return Pos;
    }


    /// <summary>
    /// NS_Mode true picks N or S, false picks E or W. Zero and positive values give N or E.
    /// </summary>
    public static string LatLngNSEW(bool NS_Mode, float Pos)
    {
        string TempStr1 = string.Empty;


        if (Pos < 0.0f)
        {
            if (NS_Mode == false)
            {
                TempStr1 = "W"; // Longitude
            }
            else
            {
                TempStr1 = "S"; // Latitude
            }
        }
        else
        {
            if (NS_Mode == false)
            {
                TempStr1 = "E"; // Longitude
            }
            else
            {
                TempStr1 = "N"; // Latitude
            }
        }


        return TempStr1;
    }


    /// <summary>
    /// Current UTC clock time, with a space rather than a colon before the seconds.
    /// </summary>
    public static string FormatTime()
    {
        return DateTime.UtcNow.ToString("HH:mm ss");
    }


    public static string FormatTime(float fTime)
    {
        // Hours is the TimeSpan component, so whole days drop out: 90000 s shows 01:00:00.
        TimeSpan t = TimeSpan.FromSeconds(fTime);

        return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
    }


    /// <summary>
    /// Wraps by Base only when the angle lies beyond ±Base, then clamps. With Base 360, 400 becomes
    /// 40, while -30 stays -30 until the clamp raises it to Min. Base must be positive for the loop
    /// to end.
    /// </summary>
    public static float ClampAngle(float Angle, float Min, float Max, float Base)
    {
        do
        {
            if (Angle < -Base)
            {
                Angle += Base;
            }
            if (Angle > Base)
            {
                Angle -= Base;
            }
        }
        while (Angle < -Base || Angle > Base);


        return Mathf.Clamp(Angle, Min, Max);
    }


    /// <summary>
    /// Wraps into the range from 0 up to 360 first, e.g. -90 becomes 270 and 725 becomes 5, then
    /// clamps to Min and Max.
    /// </summary>
    public static float ClampHeading(float Angle, float Min, float Max)
    {
        do
        {
            if (Angle < -0.0f)
            {
                Angle += 360.0f;
            }
            if (Angle >= 360.0f)
            {
                Angle -= 360.0f;
            }
        }
        while (Angle < 0.0f || Angle >= 360.0f);


        return Mathf.Clamp(Angle, Min, Max);
    }


    public static float F2M(float value)
    {
        value = value /= FeetPerMeter;
        return value;
    }


    /// <summary>
    /// For example, 10 m gives 32.8084 ft.
    /// </summary>
    public static float M2F(float value)
    {
        value = value *= FeetPerMeter;
        return value;
    }


    public static float KPH2MPH(float value)
    {
        value = value *= Kph2Mph;
        return value;
    }


    public static float M2D(float value)
    {
        value = value /= MetersPerDegree;
        return value;
    }


    /// <summary>
    /// Gives the main camera's near-plane corners, offset from pos along the camera's axes. Height
    /// is half the plane height from the vertical FOV, e.g. FOV 60 with near 0.3 gives about 0.173,
    /// and width scales that by aspect. With no main camera, every corner stays at zero.
    /// </summary>
    public static ClipPlanePoints ClipPlaneAtNear(Vector3 pos)
    {
        var clipPlanePoints = new ClipPlanePoints();

        if (Camera.main == null)
            return clipPlanePoints;

        var transform = Camera.main.transform;
        var halfFOV = (Camera.main.fieldOfView / 2) * Mathf.Deg2Rad;
        var aspect = Camera.main.aspect;
        var distance = Camera.main.nearClipPlane;
        var height = distance * Mathf.Tan(halfFOV);
        var width = height * aspect;

        clipPlanePoints.LowerRight = pos + transform.right * width;
        clipPlanePoints.LowerRight -= transform.up * height;
        clipPlanePoints.LowerRight += transform.forward * distance;

        clipPlanePoints.LowerLeft = pos - transform.right * width;
        clipPlanePoints.LowerLeft -= transform.up * height;
        clipPlanePoints.LowerLeft += transform.forward * distance;

        clipPlanePoints.UpperRight = pos + transform.right * width;
        clipPlanePoints.UpperRight += transform.up * height;
        clipPlanePoints.UpperRight += transform.forward * distance;

        clipPlanePoints.UpperLeft = pos - transform.right * width;
        clipPlanePoints.UpperLeft += transform.up * height;
        clipPlanePoints.UpperLeft += transform.forward * distance;

        return clipPlanePoints;
    }


    /// <summary>
    /// Horizontal distance on the x–z plane; the height difference is ignored.
    /// </summary>
    public static float FlatDistance(Vector3 Pos1, Vector3 Pos2)
    {
        float a = Mathf.Pow((Pos1.x - Pos2.x), 2);
        float b = Mathf.Pow((Pos1.z - Pos2.z), 2);
        float distance = Mathf.Sqrt(a + b);


        return distance;
    }


    /// <summary>
    /// The Vector2 y component carries world z. Atan2(dx, dz) measures degrees clockwise from +z
    /// toward +x, from -180 to 180, e.g. a target due +x gives 90 and one due -z gives 180.
    /// </summary>
    public static float GetBearing(Vector2 Origin, Vector2 Target)
    {
        float dx = Target.x - Origin.x;
        float dz = Target.y - Origin.y;

        float angle = Mathf.Atan2(dx, dz) * Mathf.Rad2Deg;
        return angle;
    }

}
