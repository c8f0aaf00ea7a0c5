/*
 * Fills the attached Text once, when the end panel starts, with the score, best score and longest
 * chain. The labels are built into the custom number formats.
 */
using UnityEngine;
using UnityEngine.UI;

// 结束面板 显示数据信息
public class ShowOverInfo : MonoBehaviour
{
    void Start()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        //出局面板展示分数
        GetComponent<Text>().text = "本次分: " + gm.score.ToString("0")
             + "\n" + UserManager.Instance.MaxScore.ToString("最高分: 0\n")
              + gm.MaxKeepMerge.ToString("连续合成: 0");
    }
}
