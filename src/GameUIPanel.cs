/*
 * Button handlers for the in-game toolbar. Each one first plays the UI click sound. Back then
 * loads scene index 0, settings activates settingBtn, and the replay handler does nothing after
 * the sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

// 控制游戏场景导航栏：只需要挂载在UI中的GameUIPanel预设体上
public class GameUIPanel : MonoBehaviour
{
    public GameObject settingBtn;

    public void OnBackUIBtnClick()
    {
        //播放按键声音
        AudioManager.Instance.PlayAudioSound(AudioManager.Instance.UiBtnAudio);
        //回到开始场景
        SceneManager.LoadScene(0);
    }
    //获取设置的按键
    public void OnSettingUIBtnClick()
    {
        //播放按键声音
        AudioManager.Instance.PlayAudioSound(AudioManager.Instance.UiBtnAudio);
        settingBtn.SetActive(true);
    }
    //点击再来一局的按键
    public void OnCloseGameUIBtnClick()
    {
        //播放按键声音
        AudioManager.Instance.PlayAudioSound(AudioManager.Instance.UiBtnAudio);
    }
}
