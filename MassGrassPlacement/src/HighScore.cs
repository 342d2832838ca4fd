/*
 * Unity component that pairs a player name with an integer score.
 */
using UnityEngine;

public class HighScore : MonoBehaviour
{
    public string Player;
    public int Score;


    public HighScore(string newPlayer, int newScore)
    {
        Player = newPlayer;
        Score = newScore;
    }
}
