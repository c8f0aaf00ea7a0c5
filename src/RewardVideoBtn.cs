using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prop button of the tool bar: Dj1 shows the count of Prop01, Dj2 the count of Prop02.
/// </summary>
public class RewardVideoBtn : MonoBehaviour
{
    public void UpdateProp()
    {
        int count = gameObject.name == "Dj1" ? UserManager.Instance.Prop01 : UserManager.Instance.Prop02;
        GetComponent<Text>().text = count.ToString();
    }
}
