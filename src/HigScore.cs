/*
 * A lazily created singleton that writes the current and best scores into two Text components
 * under the main camera's canvas. GetInstance uses a double-checked lock so that only one instance
 * is built. ShowScoreText looks both objects up by path on every call, so both paths must exist
 * each time it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class HigScore
{
    private static readonly object _lock = new object();
    private static HigScore _instance;

    public static HigScore GetInstance()
    {
        if (_instance == null)
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new HigScore();
                }
            }
        }
        return _instance;
    }

    /// <summary>
    /// 预设序列、最高序列 显示数据
    /// </summary>
    /// <param name="presetScore">预设序列</param>
    /// <param name="higScore">最高序列</param>
    public void ShowScoreText(int presetScore = 0, int higScore = 0)
    {
        // The parameters shadow the fields of the same name, so the fields presetScore and
        // higScore are never changed by this method.
        presetScoreText = GameObject.Find("Main Camera/Canvas/ToolsBtns/CurrentScore").GetComponent<Text>();
        higScoreText = GameObject.Find("Main Camera/Canvas/ToolsBtns/MaxScore").GetComponent<Text>();

        presetScoreText.text = presetScore.ToString();
        higScoreText.text = higScore.ToString();
    }

    public int presetScore = 0;
    public int higScore = 0;

    Text presetScoreText;
    Text higScoreText;
    //是否打开游戏界面的最高序列显示
    public bool isGameUiShow = false;

    public HigScore()
    {

    }
}
