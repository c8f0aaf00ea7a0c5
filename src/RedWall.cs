/*
 * When the entering box has the same CuteBox ID as the current box, a new box is spawned at the
 * center. Any other box ends a running game: it pauses play and shows the lost screen. Every
 * entering collider must carry a CuteBox.
 */
using UnityEngine;

/// <summary>
/// cube盒子触碰到红线，失败进入结束界面
/// </summary>
public class RedWall : MonoBehaviour
{
    private GameManager m_Game;

    // Use this for initialization
    void Start()
    {
        m_Game = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (m_Game.currentBox != null && (other.gameObject.GetComponent<CuteBox>().ID == m_Game.currentBox.GetComponent<CuteBox>().ID))
        {
            m_Game.CreateToCenter();
        }
        else
        {
            if (UserManager.Instance.GameStatus == (int)GameStatus.Playing)
            {
                UserManager.Instance.GameStatus = (int)GameStatus.Paused;
                UserManager.Instance.ShowLost();
            }
        }
    }

}
