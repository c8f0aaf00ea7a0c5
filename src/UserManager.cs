using UnityEngine;

/// <summary>
/// Scene singleton for the player. GameStatus starts at Playing with each game scene; the best
/// score, the best chain and the props are kept in PlayerPrefs, so they outlast a game.
/// </summary>
public class UserManager : MonoBehaviour
{
    public static UserManager Instance;

    public int GameStatus = (int)global::GameStatus.Playing;
    public string UserID; // 激励视频广告的用户ID
    public GameObject lostPanel; // 结束面板

    public int MaxScore
    {
        get { return PlayerPrefs.GetInt("MaxScore"); }
        set { PlayerPrefs.SetInt("MaxScore", value); }
    }

    public int keepMergeMaxCount
    {
        get { return PlayerPrefs.GetInt("keepMergeMaxCount"); }
        set { PlayerPrefs.SetInt("keepMergeMaxCount", value); }
    }

    public int Prop01
    {
        get { return PlayerPrefs.GetInt("Prop01"); }
        set { PlayerPrefs.SetInt("Prop01", value); }
    }

    public int Prop02
    {
        get { return PlayerPrefs.GetInt("Prop02"); }
        set { PlayerPrefs.SetInt("Prop02", value); }
    }

    void Awake()
    {
        Instance = this;
    }

    public void ShowLost()
    {
        this.lostPanel.SetActive(true);
    }
}
