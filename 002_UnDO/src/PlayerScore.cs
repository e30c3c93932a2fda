using UnityEngine;

/// <summary>
/// Keeps the player's name and score, and shows them on scoreLabel when one is set. PlayerManager
/// reports to it through Instance, which makes one when the scene has none.
/// </summary>
public class PlayerScore : MonoBehaviour
{
    public UILabel scoreLabel;

    private static PlayerScore instance;

    private string mPlayerName;
    private int mScore;

    public static PlayerScore Instance
    {
        get
        {
            // The RTS missions have no score panel, so there the score lives on an object of its
            // own.
            if (instance == null)
            {
                instance = new GameObject("PlayerScore").AddComponent<PlayerScore>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void SetScore(string name, int score)
    {
        mPlayerName = name;
        mScore = score;

        if (scoreLabel != null)
        {
            scoreLabel.text = mPlayerName + ": " + mScore;
        }
    }
}
