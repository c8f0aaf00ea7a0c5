/*
 * Both buttons load build index 1, so start and load behave identically.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class StartUIPanel : MonoBehaviour
{
    public void OnStartBtnUIClick()
    {
        SceneManager.LoadScene(1);
    }

    public void OnLoadBtnUIClick()
    {
        SceneManager.LoadScene(1);
    }
}
