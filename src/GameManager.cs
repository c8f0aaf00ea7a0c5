/*
 * Runs one round of a merge game. Start looks up scene objects, preloads textures and spawns the
 * first box at centerPos. Each frame Update reads mouse or touch input through Touch2D, turns the
 * current box and pointCtrl toward the aim point while the button is held, and launches the box on
 * release. Merged, called from elsewhere, adds score with a combo bonus, raises the level and
 * rewrites randomValue through GenLevelConfig so that later boxes get larger numbers. FixedUpdate
 * reloads a banner ad about every 20 s, and Awake stores the instance that GetInstance returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Has the same shape as CreateCute: a number and a position go in, and a GameObject comes out.
    /// </summary>
    public delegate GameObject CreateCuteCallback(int i, Vector3 center);

    /// <summary>
    /// RedWall compares the ID of a box entering its trigger with this box's ID to decide whether
    /// to spawn a new box or end the game.
    /// </summary>
    public GameObject currentBox; // 当前控制盒子
    /// <summary>
    /// cubeTpl, pointCtrl and cubeEffect are looked up by name in Start, so the scene must contain
    /// objects with those names before this component starts.
    /// </summary>
    GameObject cubeTpl; // 模版
    GameObject pointCtrl; // 盒子发射器
    GameObject cubeEffect;// 合成特效
    public Vector3 centerPos=new Vector3(0,0,0);
    /// <summary>
    /// The counter is incremented before it is assigned, so the first box gets ID 1.
    /// </summary>
    int idIndex; // 创建GUID序列
    Camera m_Camera; // 相机对象
    Vector3 lookTarget;// 鼠标/手指指向相机射线目标的世界坐标，用于控制视角方向
    /// <summary>
    /// LoadResource appends 13 entries loaded from Resources under the names "1" to "13". If an
    /// asset is missing, Resources.Load returns null and that null is added to the list.
    /// </summary>
    public List<Texture> Textures;// 预加载贴图列表

    public int score = 0; // 分数
    public int shootNum = 0; // 发射次数
    /// <summary>
    /// Combo multiplier set by Merged. It is 0 when the last merge earned no bonus, and from 1.2
    /// upward during a chain.
    /// </summary>
    public float mergeRote = 0;

    public int keepMerge = 0; // 上一次合成距离这次合成有多远
    public int MaxKeepMerge = 0; // 本局游戏最长加速值

    /// <summary>
    /// Update sets this each frame: true while sleepTime is above 0, false otherwise.
    /// </summary>
    public bool isSpeedy = false; // 是否在游戏中加速状态
    /// <summary>
    /// This is the combo window. Each merge sets it to 3 seconds, and Update counts it down to 0.
    /// </summary>
    public float sleepTime = 0; // 随时归0
    /// <summary>
    /// Advances only on frames where Update does not return early.
    /// </summary>
    public float runingTime = 0; // 总共游戏跑了多久
    public int level = 1; // 等级
    System.Random random;//随机对象
    /// <summary>
    /// The list always holds 14 entries, because GenLevelConfig writes indices 0 to 13 directly.
    /// Its weights are 5:4:3:2 for base+0 to base+3, so at level 1 a spawned box is 0 with
    /// probability 5/14.
    /// </summary>
    List<int> randomValue = new List<int>() { 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 3, 3 };//盒子生成对象
    /// <summary>
    /// Touch2D sets this on mouse down and clears it on mouse up. While it is set, Update skips its
    /// over-UI checks, so a drag that started in the game area keeps working over UI.
    /// </summary>
    public bool IsTouch = false; // 用于发射后，判断是否是长按状态。

    private static GameManager gm;
    public UserManager User;

    /// <summary>
    /// Starts at 0, so the first FixedUpdate loads a banner at once.
    /// </summary>
    private float bannerAdTime = 0;//计时器
    private DraroVex.Ads.Union.AdAdapter bannerAd;
    private GameObject dialog;//赠送道具弹窗
    private DraroVex.Ads.Union.AdAdapter ad;
    private DraroVex.Ads.Union.AdAdapter feedInAd;

    /// <summary>
    /// Returns the instance stored in Awake. It is null before any GameManager has woken, and if
    /// several exist, the last one to wake wins.
    /// </summary>
    public static GameManager GetInstance()
    {
        return gm;
    }

    /// <summary>
    /// Appends without clearing, so every call adds another 13 entries. Only Start calls it here.
    /// </summary>
    void LoadResource()
    {
        for (int i = 1; i <= 13; i++)
        {
            // The "#" format writes the integer with no padding, so the names are "1" through
            // "13".
            Texture texture = Resources.Load<Texture>(i.ToString("#"));
            Textures.Add(texture);
        }
    }

    void Awake()
    {
        this.idIndex = 0;
        gm = this;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the banner countdown
    /// follows physics time.
    /// </summary>
    public void FixedUpdate()
    {
        LoadBannerAD();
    }

    /// <summary>
    /// 加载banner广告
    /// </summary>
    private void LoadBannerAD()
    {
        // 每20s刷新一次
        bannerAdTime -= Time.deltaTime;
        if(bannerAdTime <= 0)
        {
            // After the first pass the adapter is kept and only disposed, so the null check that
            // follows creates an adapter on the first pass only.
            if (bannerAd != null)
            {
                bannerAd.DisposeAds();
            }

            if (bannerAd == null)
            {
                bannerAd = new DraroVex.Ads.Union.AdAdapter();
            }
            float width = 600.0f;
            float height = 90.0f;
            int w = Screen.width;
            // The height keeps the 600:90 ratio at full screen width. For example, a 1080-pixel
            // screen gives 1080 / 600 × 90 = 162.
            int h = (int)(w / width * height);   //  高度  = 屏幕宽度  ÷  广告规定宽度  × 广告规定高度 
            bannerAd.LoadExpressBannerAd(w, h);
            bannerAd.ShowExpressBannerAd(0, 100);
            // The 20-second countdown restarts only after a load has been issued.
            bannerAdTime = 20.0f;
        }
    }


    // Use this for initialization
    void Start()
    {
        User = UserManager.Instance;
        ad = new DraroVex.Ads.Union.AdAdapter();
        // The splash ad is sized to the main camera's pixel dimensions.
        ad.LoadExpressSplashAd(Camera.main.pixelWidth, Camera.main.pixelHeight);//开屏广告

        cubeTpl = GameObject.Find("CuteTpl");
        pointCtrl = GameObject.Find("point_ctrl");
        // Update turns pointCtrl on when the mouse button goes down and off when it comes up.
        pointCtrl.SetActive(true);
        cubeEffect = GameObject.Find("Eff");
        this.m_Camera = Camera.main;// 游戏中Camera摄像机标签是 MainCamera

        LoadResource();// 启动时预加载图片资源

        #region Request Permission
         // The requests are sent back to back, and no result is checked.
         Permission.RequestUserPermission(Permission.ExternalStorageWrite);
         Permission.RequestUserPermission("android.permission.INTERNET");
         Permission.RequestUserPermission("android.permission.ACCESS_NETWORK_STATE");
         Permission.RequestUserPermission("android.permission.ACCESS_WIFI_STATE");
         Permission.RequestUserPermission(Permission.CoarseLocation);
         Permission.RequestUserPermission("android.permission.REQUEST_INSTALL_PACKAGES");
         Permission.RequestUserPermission(Permission.FineLocation);
         Permission.RequestUserPermission("android.permission.WAKE_LOCK");
        #endregion

        // 初始化积分显示
        HigScore.GetInstance().ShowScoreText(this.score, UserManager.Instance.MaxScore);
        GameObject ss = GameObject.Find("Sound/MergeWin");
        
        //创建随机对象
        random = new System.Random(1000000000);

        
        // Unity treats a null or destroyed GameObject as false here, so a box is spawned only if
        // none is already assigned.
        if (!currentBox)
        {
            // 创建出cube盒子，在GameObject.Find("Game")下面
            this.CreateToCenter();
        }


    }

    public void CreateToCenter()
    {
        // Random.Next has an exclusive upper bound, so the index covers 0 to 13. The old box stays
        // in the scene; only the reference moves to the new box.
        currentBox = CreateCute(this.randomValue[this.random.Next(0, this.randomValue.Count)], this.centerPos);
    }

    //等级越高盒子越大
    void GenLevelConfig()
    {
        // The checks run in rising order and each overrides the one before. Level 18–30 gives 1,
        // 31–40 gives 2, 41–50 gives 3, 51–60 gives 4, and above 60 gives 5. For example, level 35
        // fills the list with five 2s, four 3s, three 4s and two 5s.
        int begin = 0;
        if (this.level>17)
        {
            begin = 1;
        }
        if (this.level>30)
        {
            begin = 2;
        }
        if (this.level>40)
        {
            begin = 3;
        }
        if (this.level>50)
        {
            begin = 4;
        }
        if (this.level>60)
        {
            begin = 5;
        }
        randomValue[0] = begin;
        randomValue[1] = begin;
        randomValue[2] = begin;
        randomValue[3] = begin;
        randomValue[4] = begin;
        randomValue[5] = begin + 1;
        randomValue[6] = begin + 1;
        randomValue[7] = begin + 1;
        randomValue[8] = begin + 1;
        randomValue[9] = begin + 2;
        randomValue[10] = begin + 2;
        randomValue[11] = begin + 2;
        randomValue[12] = begin + 3;
        randomValue[13] = begin + 3;
  


    }


    /// <summary>
    /// 创建一个cube盒子
    /// </summary>
    /// <param name="n">传入的数字，表示方块的值</param>
    /// <param name="center">在center(x,y,z)位置圆心旋转创建盒子</param>
    /// <returns></returns>
    public GameObject CreateCute(int n, Vector3 center)
    {
        // 每次创建都会增加guid序列，进入一个新的id
        this.idIndex++;
        // 克隆一个方块
        GameObject obj = GameObject.Instantiate(this.cubeTpl, center, Quaternion.identity);
        // The template must carry a CuteBox component, or this line fails.
        CuteBox cuteBox = obj.GetComponent<CuteBox>();
        cuteBox.ID = idIndex;
        // 模拟tetsbox物理游戏，每次创建一个新盒子，就需要标记一下盒子顺序，这一点很重要。否则是逻辑错误
        // 设置方块数字
        cuteBox.SetNum(n);
        return obj;
    }

    public void Merged(int num)
    {
        // sleepTime above 0 means the previous merge happened less than 3 seconds ago and the
        // window has not yet run out in Update, so this merge extends the chain.
        if (this.sleepTime > 0)
        {
            this.keepMerge++;
            if (this.keepMerge > this.MaxKeepMerge)
            {
                this.MaxKeepMerge = this.keepMerge;
                if (this.MaxKeepMerge > UserManager.Instance.keepMergeMaxCount)
                {
                    UserManager.Instance.keepMergeMaxCount = this.MaxKeepMerge;
                }
            }
        }
        // Every merge reopens a full 3-second window, whether or not it extended a chain.
        this.sleepTime = 3;
        // The first merge leaves keepMerge at 0 and the second raises it to 1, so the bonus starts
        // with the third quick merge. Example: keepMerge 2 and num 5 give a rate of 1.2 and 1.2 ×
        // 7 = 8.4, truncated to 8. Without the bonus the same merge gives 7.
        if (this.isSpeedy && this.keepMerge > 1)
        {
            this.mergeRote = 1.2f+(this.keepMerge-2)*0.01f;
            float add = this.mergeRote * (num + 2);
            this.score += (int)add;
        }
        else
        {
            this.score += (num+2);
            this.mergeRote = 0;
        }

        // Only one level is gained per call, even if the score has passed several thresholds.
        // Example: level 1 needs 120 points, and level 2 then needs 240.
        if (this.level * 120 <= this.score)
        {
            this.level++;
            this.GenLevelConfig();
            Debug.Log(this.level);
            // The win panel appears only on even levels and only while the game is playing.
            if (this.level % 2 == 0 && UserManager.Instance.GameStatus == (int)GameStatus.Playing)
            {
                this.ShowWinPanel();
            }
        }

        if (UserManager.Instance.MaxScore < this.score)
        {
            // 如果当前分数大于已记录数
            UserManager.Instance.MaxScore = this.score;
        }

        // 更新分数显示文本
        HigScore.GetInstance().ShowScoreText(this.score, UserManager.Instance.MaxScore);
    }

    private void ShowWinPanel()
    {
        GameObject obj = GameObject.Find("Main Camera/Canvas/WinUIPanel");
        obj.SetActive(true);//显示胜利界面
        // While paused, Update returns at its first check, so input, runingTime and the combo
        // timer all stop until GameStatus is set back to Playing.
        UserManager.Instance.GameStatus = (int)GameStatus.Paused;
    }

    public void ShowFeedAd()
    {
        if (feedInAd != null)
        {
            feedInAd.DisposeAds();
        }
        // The local variable feed keeps the callback tied to this adapter, even if another
        // ShowFeedAd call replaces feedInAd before loading finishes.
        var feed = feedInAd = new DraroVex.Ads.Union.AdAdapter();
        // Requests a square ad. For example, a camera 1080 pixels wide gives an 880 × 880 ad.
        int w = Camera.main.pixelWidth - 200;
        feedInAd.OnAdLoaded = () => {
            feed.ShowExpressFeedAd(100, Camera.main.pixelHeight / 2);
        };
        feedInAd.LoadExpressFeedAd(w, w);
    }

    /// <summary>
    /// The early returns also freeze runingTime and the combo timer while the game is paused or the
    /// pointer is over UI with no press held from the game area.
    /// </summary>
    public void Update()
    {
        // 如果游戏暂停，则退出当前循环
        if (UserManager.Instance.GameStatus != (int)GameStatus.Playing) { return; }

        // 用于判断 ---点击的是区域是否在UI上
        if (!IsTouch && EventSystem.current.IsPointerOverGameObject()) { return; }

        // 判断手指2D位置是否包含在UI上
        if (!IsTouch && IsPointerOverGameObject(Input.mousePosition)) { return; }

        // pointCtrl is shown only while the button is held.
        if (Input.GetMouseButtonDown(0))
        {
            this.pointCtrl.SetActive(true);
        }

        if (Input.GetMouseButtonUp(0))
        {
            this.pointCtrl.SetActive(false);
        }




        int status;
        Vector2 pos;
        this.Touch2D(out status, out pos);

        this.runingTime += Time.deltaTime;
        //用来计算加速需要用到的参数
        this.sleepTime -= Time.deltaTime;
        // When the window runs out, the chain count resets, so the next merge starts a new chain.
        if (this.sleepTime <= 0)
        {
            this.isSpeedy = false;
            this.sleepTime = 0;
            this.keepMerge = 0;
        }
        else
        {
            this.isSpeedy = true;
        }


        // Touch2D returns 0 on release, 1 while held or moving, and -1 otherwise; -1 does nothing.
        switch (status)
        {
            case 0://当手指从屏幕上离开的一瞬间
                if (this.currentBox != null)
                {
                    this.shootNum++;
                    CuteBox cuteBox = this.currentBox.GetComponent<CuteBox>();
                    // The launch force takes x from the aim point × 4 and y from centerPos.y × 4,
                    // and z is then fixed at 16. With the default centerPos, an aim point at x =
                    // 1.5 gives a force of (6, 0, 16).
                    Vector3 forceVec = this.lookTarget * 4f;
                    //播放弹射声音
                    AudioManager.Instance.PlayAudioSound(AudioManager.Instance.collisionAudioEffect);
                    forceVec.z = 16;
                    cuteBox.Jump(forceVec);
                }
                break;
            case 1:
                // Only colliders on layer 7 are hit, within 200 units of the camera.
                int layerMask = 1 << 7;

                RaycastHit hit;
                if (Physics.Raycast(m_Camera.ScreenPointToRay(pos), out hit, 200f, layerMask))
                {
                    this.lookTarget = hit.point;
                    // Flattening the point to centerPos.y keeps the direction level when
                    // centerPos.y is 0. LookRotation treats the point as a direction from the
                    // world origin.
                    lookTarget.y = this.centerPos.y;
                    var qua = Quaternion.LookRotation(lookTarget);
                    // This limits the y component of the quaternion, not an angle. For a pure yaw
                    // rotation that component is sin(angle/2), so ±0.2 is about ±23°.
                    if (qua.y < -0.2f)
                    {
                        qua.y = -0.2f;
                    }
                    if (qua.y > 0.2f)
                    {
                        qua.y = 0.2f;
                    }
                    if(this.currentBox)
                    {
                        this.currentBox.transform.rotation = qua;
                    }
                    pointCtrl.transform.rotation = qua;
                }
                break;
            default:
                break;
        }

    }



    //判断是长按状态还是点击状态
    public void Touch2D(out int status, out Vector2 pos)
    {
        // Status -1 means no event this frame.
        status = -1;
        pos = new Vector2(0, 0);

        if (Input.GetMouseButtonDown(0))
        {
            IsTouch = true;
            pos = Input.mousePosition;
        }
        if(Input.GetMouseButtonUp(0))
        {
            IsTouch = false;
            status = 0;
            pos = Input.mousePosition;
        }
        // 如果鼠标按下
        if (IsTouch)
        {
            // Once the mouse is held, the method returns here with status 1, including on the
            // frame the button goes down. The touch branch is read only when the mouse is not
            // held.
            status = 1;
            pos = Input.mousePosition;
            return;
        }
        else if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            // Moved gives 1 and Ended gives 0. Began, Stationary and any other phase leave the
            // status from the mouse checks above, which may already be 0 on a release frame.
            switch (touch.phase)
            {
                case TouchPhase.Began:
                case TouchPhase.Stationary:
                    break;
                case TouchPhase.Moved:
                    status = 1;
                    pos = touch.position;
                    return;
                case TouchPhase.Ended:
                    status = 0;
                    pos = touch.position;
                    return;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 判断手指2D位置是否包含在UI上
    /// </summary>
    /// <param name="mousePosition">鼠标点击坐标</param>
    /// <returns></returns>
    private bool IsPointerOverGameObject(Vector2 mousePosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // A hit on any raycaster in the event system counts as being over UI.
        return results.Count > 0;
    }

}
