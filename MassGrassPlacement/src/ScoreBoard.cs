using UnityEngine;

/// <summary>
/// Keeps the mission's running score; GUI_Driver shows it and LASER charges each flotation round.
/// </summary>
public class ScoreBoard : MonoBehaviour
{
    public static ScoreBoard Instance;

    public int Score;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Adds Bonus and Points to the score, e.g. ("Flotation Round", 0, -100) takes 100 off.
    /// </summary>
    public void AddScore(string Reason, int Bonus, int Points)
    {
        Score += Bonus + Points;
        Debug.Log(string.Format("\nScoreBoard - {0}: {1:+0;-0} ({2})", Reason, Bonus + Points, Score));
    }

    public int GetScore()
    {
        return Score;
    }
}
