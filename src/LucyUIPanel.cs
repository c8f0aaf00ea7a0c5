/*
 * Awake picks a random spin speed and two landing angles, and caches three RectTransforms by scene
 * path. Start schedules the two snaps and preloads a reward ad. Update spins the pointer while
 * isPause is true. The start button shows the reward ad, hides the panel, adds 4 to one prop
 * count, slides that prop's icon into place with DOTween, and refreshes its RewardVideoBtn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Lucky wheel. The pointer spins until 1.5 s and then snaps to an angle, which moves at the 5 s
/// mark. The prize depends on whether the start button is pressed before or after that mark.
/// </summary>
public class LucyUIPanel : MonoBehaviour
{
    /// <summary>
    /// True until IsTime runs at the 5-second mark. The start button reads it to pick the prize.
    /// </summary>
    private bool isTime = true;   
    /// <summary>
    /// True while the pointer spins. RotateMovePowe clears it, and so does Update once initSpeed
    /// reaches 0.
    /// </summary>
    private bool isPause = true;
    
    private RectTransform mRollPointer;
    private float initSpeed;
    private float stopSpeed;
    private float delta;

    private RectTransform PowerfulPropPos;
    private RectTransform mWormPropPos;

    private float mWorm;
    private float mPower;
    private float mIndexProp = 0;

    private DraroVex.Ads.Union.AdAdapter ad;

    private void Awake()
    {
        // The integer overload excludes its upper bound, so the speed is 888–999 degrees per
        // second. The float overloads include both ends, giving 67.5–70° and 120–121°.
        initSpeed = UnityEngine.Random.Range(888, 1000);
        stopSpeed = UnityEngine.Random.Range(200, 300);
        mPower = UnityEngine.Random.Range(67.5f, 70);
        mWorm = UnityEngine.Random.Range(120f, 121f);

        PowerfulPropPos = GameObject.Find("Main Camera/Canvas/ToolsBtns/PowerfulProp").GetComponent<RectTransform>();
        mWormPropPos = GameObject.Find("Main Camera/Canvas/ToolsBtns/WormProp").GetComponent<RectTransform>();
        mRollPointer = GameObject.Find("Canvas/LucyUIPanel/PanObj/Pan").GetComponent<RectTransform>();
    }

    void Start()
    {
        // Invoke calls methods by their name as a string, so renaming either method stops it from
        // being called without any compile error.
        Invoke("RotateMovePowe", 1.5f);
        Invoke("IsTime", 5f);
        Random.Range(0f, 1f);

        ad = new DraroVex.Ads.Union.AdAdapter();
        // The reward ad is keyed to the current user's ID.
        ad.LoadExpressRewardAd(Camera.main.pixelWidth, Camera.main.pixelHeight, UserManager.Instance.UserID);
    }

    // Update is called once per frame
    void Update()
    {
        if (isPause)
        {
            // Rotates clockwise about z at initSpeed degrees per second. For example, 900°/s at 60
            // fps is 15° per frame.
            mRollPointer.Rotate(new Vector3(0, 0, -1) * initSpeed * Time.deltaTime);
            initSpeed -= delta;

            if (initSpeed <= 0)
            {
                isPause = false;
            }
        }
    }

    //判断所在道具栏
    private void IsTime()
    {
        // isTime must be cleared before the call so that RotateMovePowe takes the mWorm branch.
        isTime = false;
        RotateMovePowe();
    }

    //拉姆指针
    private void RotateMovePowe()
    {
        isPause = false;

        // At 1.5 s the pointer lands on the mPower angle; IsTime calls this again at 5 s, when it
        // moves to the mWorm angle.
        if (isTime)
        {
            mRollPointer.localRotation = Quaternion.Euler(new Vector3(0, 0, mPower));
        }
        else if (!isTime)
        {
            mRollPointer.localRotation = Quaternion.Euler(new Vector3(0, 0, mWorm));
        }
    }


    public void OnLuckyToStartBtnClick()
    {
        //抽中按键公式
        ad.LoadExpressRewardAd(Camera.main.pixelWidth, Camera.main.pixelHeight, UserManager.Instance.UserID);
        // The ad is reloaded on the same adapter right before it is shown.
        ad.ShowExpressRewardAd();
        GameObject panel = GameObject.Find("Main Camera/Canvas/LucyUIPanel");
        panel.SetActive(false);        //隐藏Lucy
        // A press before the 5-second mark gives 4 Prop02 and slides PowerfulProp to (0, -126)
        // over 0.9 s. A later press gives 4 Prop01 and moves WormProp to (0, 1).
        if (isTime)
        {
            var image = GameObject.Find("Main Camera/Canvas/ToolsBtns/PowerfulProp");
            image.SetActive(true);
            PowerfulPropPos.DOLocalMove(new Vector3(0, -126, 0), 0.9f);
            UserManager.Instance.Prop02 += 4;
            UpdateName("Dj2");
        }
        else if (!isTime)
        {
            var image = GameObject.Find("Main Camera/Canvas/ToolsBtns/WormProp");
            image.SetActive(true);
            mWormPropPos.DOLocalMove(new Vector3(0, 1f, 0), 0.9f);
            UserManager.Instance.Prop01 += 4;
            UpdateName("Dj1");
        }
    }

    //没中按键效果
    public void OnNoLuckyBtnClick()
    {
        GameObject panel = GameObject.Find("Main Camera/Canvas/LucyUIPanel");
        panel.SetActive(false);//隐藏Lucy
    }

    private void UpdateName(string propName)
    {
        // If no object with that name exists under ToolsBtns, the method returns without doing
        // anything. Otherwise the object must carry a RewardVideoBtn.
        var image = GameObject.Find("Main Camera/Canvas/ToolsBtns/" + propName);
        if(image == null)
        {
            return;
        }
        image.GetComponent<RewardVideoBtn>().UpdateProp();
    }
}
