/*
 * Builds the start menu and the game scene in code as SceneManager builders. LoadScene runs a
 * builder while Engine.building is set, so the AddComponent and SetActive calls here wake nothing.
 * Awake runs only after the builder returns, so fields set here, such as settingBtn, lostPanel and
 * the audio clips, are in place by then. Panels made inactive stay unawoken until something
 * activates them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes in code, in Unity's place. UI positions are offsets from the screen's
/// centre (540, 960) in pixels.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Builders[0] = BuildStartMenu;
        SceneManager.Builders[1] = BuildGame;
    }

    static void BuildStartMenu()
    {
        // A root rect's position is its local position, so the canvas centre is the screen centre
        // and a child at (-300, 760) lands at (240, 1720).
        Transform canvas = Rect("Canvas", null, 540, 960, 1080, 1920);
        Rect("StartUIPanel", canvas, 0, 0, 1080, 1920).gameObject.AddComponent<StartUIPanel>();
        new GameObject("PermissionsDialog").AddComponent<PermissionsRationaleDialog>();
    }

    static void BuildGame()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        UserManager user = new GameObject("UserManager").AddComponent<UserManager>();
        GameObject audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.UiBtnAudio = Resources.Load<AudioClip>("UiBtnAudio");
        audioManager.collisionAudioEffect = Resources.Load<AudioClip>("collisionAudioEffect");
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, -10);
        // Its parent is a plain Transform, so RectTransform.position ignores the camera's (0, 10,
        // -10) and the UI stays in screen pixels.
        Transform canvas = Rect("Canvas", camera.transform, 540, 960, 1080, 1920);
        Transform tools = Rect("ToolsBtns", canvas, 0, 0, 0, 0);
        Label("CurrentScore", tools, -300, 760, 300, 100);
        Label("MaxScore", tools, 300, 760, 300, 100);
        Rect("PowerfulProp", tools, 460, -300, 100, 100);
        Rect("WormProp", tools, 460, -450, 100, 100);
        // RewardVideoBtn reads Prop01 only for the name Dj1, so these names must stay.
        Label("Dj1", tools, -460, -450, 100, 100).gameObject.AddComponent<RewardVideoBtn>();
        Label("Dj2", tools, -460, -300, 100, 100).gameObject.AddComponent<RewardVideoBtn>();

        Transform navBar = Rect("GameUIPanel", canvas, 0, 885, 1080, 150);
        Label("BackBtn", navBar, 0, 0, 1080, 150);
        GameObject settings = Rect("SettingPanel", canvas, 0, 0, 600, 600).gameObject;
        settings.SetActive(false);
        navBar.gameObject.AddComponent<GameUIPanel>().settingBtn = settings;
        Rect("WinUIPanel", canvas, 0, 0, 600, 600).gameObject.SetActive(false);
        Transform lost = Rect("LostUIPanel", canvas, 0, 0, 800, 400);
        Label("Text", lost, 0, 0, 800, 400).gameObject.AddComponent<ShowOverInfo>();
        // Deactivated after the Text child is added, so ShowOverInfo is not awoken until ShowLost
        // turns the panel on.
        lost.gameObject.SetActive(false);
        user.lostPanel = lost.gameObject;
        Transform lucky = Rect("LucyUIPanel", canvas, 0, 0, 800, 800);
        Label("Wheel", lucky, 0, 0, 800, 800);
        Rect("Pan", Rect("PanObj", lucky, 0, 0, 600, 600), 0, 0, 600, 600);
        lucky.gameObject.AddComponent<LucyUIPanel>();

        // Its CuteBox ID is left at 0, which Show in Program skips.
        GameObject cubeTemplate = new GameObject("CuteTpl");
        cubeTemplate.AddComponent<CuteBox>();
        cubeTemplate.AddComponent<Rigidbody>();
        cubeTemplate.AddComponent<Collider>();
        cubeTemplate.AddComponent<Renderer>();
        new GameObject("point_ctrl");
        new GameObject("Eff");
        GameObject redWall = new GameObject("RedWall");
        // A trigger, so Physics.Contact with it sends OnTriggerEnter to both objects instead of
        // OnCollisionEnter.
        redWall.AddComponent<Collider>().isTrigger = true;
        redWall.AddComponent<RedWall>();
        new GameObject("Ground") { layer = 7 }.AddComponent<Collider>();
    }

    static RectTransform Rect(string name, Transform parent, float x, float y, float width, float height)
    {
        // Adding the RectTransform replaces the default Transform, so it must happen before the
        // parent is set and before any child is made under it.
        RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
        rect.parent = parent;
        rect.localPosition = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Text Label(string name, Transform parent, float x, float y, float width, float height) => Rect(name, parent, x, y, width, height).gameObject.AddComponent<Text>();
}
