/*
 * Keeps one object alive across scene loads that builds character animation and particle name
 * tables, letterboxes every tagged camera to 16:9, runs a clock from the last server time, and
 * caches UI atlases that are loaded on demand by id. Character, monster, skill icon and buff
 * atlases are requested through D.LoadAsset, stored in per-index slots and reference counted: each
 * Get...Atlas call references the new id before it releases the previous one. Characters and buffs
 * drop a slot as soon as its count reaches zero, while monsters and skill icons are dropped only
 * by the UpdateMemory sweeps. The Play scene and all other scenes use separate slot arrays and
 * shaders, chosen through TaldaNixManager.IsScene. Other code reaches the manager through the
 * static Instance property.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using TaldaNix;
using Firebase.Auth;
using D = AssetBundles.AssetBundleManager;

public class GameManager : MonoBehaviour
{
    public const int PLATFORM_TYPE = 0;
    public const int CHARAC_MOTION_TYPE_COUNT = 4;
    /// <summary>
    /// Splits the name tables: slots below this hold generated animation names, and slots from here
    /// up to twice this hold name-only entries. GetIngameStageType uses it as the upper bound for
    /// normal stage ids, and GetCharacGradeOneColor gives this exact id its own colour.
    /// </summary>
    public const int MAX_CHARACTER_COUNT = 500;
    /// <summary>
    /// Grade boundary shared by GetCharacGrade and GetCharacGradeOneColor: ids from 100 up to one
    /// below this value are grade 4.
    /// </summary>
    public const int SUB_CHARACTER_COUNT = 200;
    public const int MAX_WEAPON_STAT = 4;
    public const int heartTimer = 180;

    /// <summary>
    /// Frames per motion for each character. Awake writes the frame as one digit character and
    /// resets it by looking for '9', so this value and that literal have to change together.
    /// </summary>
    public const int MAX_CHARAC_ANIMATION_COUNT = 9;
    /// <summary>
    /// Particle names per character. The reset in the particle loop of Awake looks for the
    /// character '5', so this value and that literal go together.
    /// </summary>
    public const int MAX_CHARAC_PARTICLE_COUNT = 5;
    public const string s_particlePath = "Play/Particles/SkillParticles/Prefabs/";

    /// <summary>
    /// Indices into characIconAtlas: atlas 4 (ids 400 and above) also holds the empty skill button.
    /// </summary>
    public enum CharacterType { Empty = 4 }

    /// <summary>
    /// Filled lazily by the Instance getter through a scene search. Awake does not assign it.
    /// </summary>
    public static GameManager _instance;
    public Camera scissorCam;
    public System.Random ran;

    public GameObject BlackScissor;
    public GameObject OrnamentScissor = null;

    [HideInInspector]
    public string bannerURL;
    [HideInInspector]
    public string serverURL;
	public ushort chatPort;
	public string chatURL;
    public string cdnURL;
    public string newLoginURL;
    public string newGameURL;
    public string iv;
    public string logServerURL = "https://203.0.113.10:3081/";
    public string webviewURL = "http://webview.example:3081/WebView_Page/main.php";

    public Shader lobbyShader;
    public Shader playShader;
    public Shader brightPlayShader;

    [HideInInspector]
    public bool isBGM;
    [HideInInspector]
    public bool isSound;
    [HideInInspector]
    public bool isFirstEnter;

    [HideInInspector]
    public string[] premiumChestStr = new string[2] { string.Empty, string.Empty };

    [HideInInspector]
    public MySecurityInt curStageId;

    public bool stageClear;
    public bool isLoadingIngame;

    public CharacterInform[] characterInform;

    public MonInform[] monsterInform;

    public UIAtlas[] characAtlas;
    public UIAtlas[] playCharacAtlas;
    public UIAtlas[] monsterAtlas;
    public UIAtlas[] playMonsterAtlas;
    public UIAtlas[] characIconAtlas;
    public UIAtlas[] buffAtlas;
    public UIAtlas[] skillIconAtlas;
    public UIAtlas[] weaponAtlas;
    public UIAtlas[] magicAtlas;


    [HideInInspector]
    public string[][][] s_CharAniNames;
    [HideInInspector]
    public string[][] s_CharParticleNames;
    [HideInInspector]
    public string[] s_CharacNames;
    
    /// <summary>
    /// recvTime holds the last server time in seconds, and recvUnscaledTime holds Time.unscaledTime
    /// at the moment it arrived. The CurTime getter combines the two and writes the result into
    /// curTime.
    /// </summary>
    public MySecurityInt curTime;
    public MySecurityInt recvTime;
    [HideInInspector]
    public float recvUnscaledTime;

    /// <summary>
    /// Per-slot reference counts. Index i counts the current users of atlas slot i of that kind, in
    /// the lobby and play arrays together.
    /// </summary>
    int[] _characRefCount;
    int[] _monRefCount;
    int[] _buffRefCount;
    int[] _skillIconRefCount;

    [HideInInspector]
    public int[] characHiddenStartIdx;
    [HideInInspector]
    public int[] characGradeMinIdx;
    [HideInInspector]
    public int[] characGradeMaxIdx;
    [HideInInspector]
    public int[][] characPrices;

    public List<int> chargingCharacIdList;

    public int intervalCheckAttendanceTime = 1;

    public List<DescendTimeTable> descendTimeTableList;
    public List<DescendTimeTable> eventTimeTabelList;
    public List<DescendTimeTable> constEventTimeTabelList;

    [HideInInspector]
    public bool isTutoring = false;

    [HideInInspector]
    public int loadingCount;

    public Action<string> buyLogAction;

    public const int grade1Count = 8;

    bool _isStarted;

    GameObject _objLeftScissor;
    GameObject _objRightScissor;
    GameObject _objTopScissor;
    GameObject _objBottomScissor;

    /// <summary>
    /// Last measured screen size in pixels, -1 until SetResolution first runs.
    /// </summary>
    float _screenHeight = -1.0f;
    float _screenWidth = -1.0f;

    /// <summary>
    /// Monster atlas slot that currently holds the extra stage reference from TempAddMonRefCount,
    /// or -1 when no slot holds it.
    /// </summary>
    int _curStageMonAtlasIdx;

    public bool isTeee;

    static Dictionary<string, int> alh;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    void Awake()
    {
        _curStageMonAtlasIdx = -1;

        ran = new System.Random();

        // Keeps this object, and so the caches and scissor cameras it holds, across scene loads.
        DontDestroyOnLoad(this.gameObject);

        OrnamentScissor = null;
		TaldaNixManager.Init ();

        // PlayerData and FixedUpdateManager are created as separate root objects, not as children
        // of this one.
        new GameObject("PlayerData").AddComponent<PlayerData>();

        GameObject updateManager = new GameObject("FixedUpdateManager");
        updateManager.AddComponent<FixedUpdateManager>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        curTime = new MySecurityInt(0, MySecurity.MySecurityType.none);
        recvTime = new MySecurityInt(0, MySecurity.MySecurityType.none);
        curStageId = new MySecurityInt(0, MySecurity.MySecurityType.none);

        // The counter arrays take their lengths from the inspector atlas arrays, so any index
        // valid for an atlas array is valid for its counter. Buff counters are fixed at ten slots,
        // so BuffManager.GetBuffAtlasIdx has to return values below 10.
        _characRefCount = new int[characAtlas.Length];

        // The play-scene atlas arrays start empty with the same lengths as the lobby ones, so
        // their slots fill only when a Get...Atlas call runs in the Play scene.
        playCharacAtlas = new UIAtlas[characAtlas.Length];
        playMonsterAtlas = new UIAtlas[monsterAtlas.Length];
        _skillIconRefCount = new int[skillIconAtlas.Length];

        _monRefCount = new int[monsterAtlas.Length];
        for(int i = 0; i < monsterAtlas.Length; ++i)
			_monRefCount[i] = 0;

        _buffRefCount = new int[10];
        for (int i = 0; i < 10; i++)
            _buffRefCount[i] = 0;

        s_CharacNames = new string[MAX_CHARACTER_COUNT*2];
        s_CharAniNames = new string[CHARAC_MOTION_TYPE_COUNT][][];
        StringBuilder sb;
        int num1, num2, num3;
        // Builds names of the form "c" + three-digit id + motion letter + frame digit by editing
        // one StringBuilder in place. Each edit uses Replace(old, new, index, 1), which changes
        // only that one position. For example, character 12, motion 2, frame 3 becomes "c012a3".
        for (int t = 0; t < CHARAC_MOTION_TYPE_COUNT; ++t)
        {
            if (t == 0)
            {
                s_CharAniNames[0] = new string[MAX_CHARACTER_COUNT][];
                sb = new StringBuilder("c000i0");
            }
            else if (t == 1)
            {
                s_CharAniNames[1] = new string[MAX_CHARACTER_COUNT][];
                sb = new StringBuilder("c000r0");
            }
            else if (t == 2)
            {
                s_CharAniNames[2] = new string[MAX_CHARACTER_COUNT][];
                sb = new StringBuilder("c000a0");
            }
            else
            {
                s_CharAniNames[3] = new string[MAX_CHARACTER_COUNT][];
                sb = new StringBuilder("c000s0");
            }

            num1 = 0;
            num2 = 0;
            num3 = 0;

            for (int i = 0; i < MAX_CHARACTER_COUNT; ++i)
            {
                s_CharAniNames[t][i] = new string[MAX_CHARAC_ANIMATION_COUNT];
                for (int j = 0; j < MAX_CHARAC_ANIMATION_COUNT; ++j)
                {
                    s_CharAniNames[t][i][j] = sb.ToString();
                    // Moves the frame digit at position 5 up by one, giving 0, 1, … 8. After the
                    // last pass it holds '9'.
                    sb.Replace((char)(j+(int)'0'), (char)(j+(int)'0'+1), 5, 1);
                }
                // Puts the frame digit back to '0' before the next character.
                sb.Replace('9', '0', 5, 1);
                // Odometer carry: the units digit at position 3 goes up one. When it passes '9' it
                // becomes ':' (the next char code), which the branch turns back into '0' before it
                // raises the tens digit at position 2, and in the same way the hundreds digit.
                // Trace: after id 9, position 3 becomes ':', then '0', and position 2 goes from
                // '0' to '1', giving "c010".
                sb.Replace((char)(num1 + (int)'0'), (char)(num1 + (int)'0' +1), 3, 1);
                num1 += 1;
                if (num1 >= 10)
                {
                    num1 = 0;
                    sb.Replace(':', '0', 3, 1);
                    sb.Replace((char)(num2 + (int)'0'), (char)(num2 + (int)'0' + 1), 2, 1);
                    num2 += 1;
                    if (num2 >= 10)
                    {
                        num2 = 0;
                        sb.Replace(':', '0', 2, 1);
                        sb.Replace((char)(num3 + (int)'0'), (char)(num3 + (int)'0' + 1), 1, 1);
                        num3 += 1;
                    }
                }

                if (t == 0)
                {
                    // The plain name is the first four characters of the motion-0, frame-0 entry,
                    // for example "c012".
                    s_CharacNames[i] = s_CharAniNames[0][i][0].Remove(4);
                }
            }

        }

        // Fills the upper half of s_CharacNames with names only, starting at "c500". num3 starts
        // at 5 so the hundreds carry matches the digit already in the string. The last entry is
        // "c999".
        sb = new StringBuilder("c" + MAX_CHARACTER_COUNT);
        num1 = 0; num2 = 0; num3 = MAX_CHARACTER_COUNT / 100;

        for (int i = MAX_CHARACTER_COUNT; i < MAX_CHARACTER_COUNT * 2; ++i)
        {
            s_CharacNames[i] = sb.ToString();
            sb.Replace((char)(num1 + (int)'0'), (char)(num1 + (int)'0' + 1), 3, 1);
            num1 += 1;
            if (num1 >= 10)
            {
                num1 = 0;
                sb.Replace(':', '0', 3, 1);
                sb.Replace((char)(num2 + (int)'0'), (char)(num2 + (int)'0' + 1), 2, 1);
                num2 += 1;
                if (num2 >= 10)
                {
                    num2 = 0;
                    sb.Replace(':', '0', 2, 1);
                    sb.Replace((char)(num3 + (int)'0'), (char)(num3 + (int)'0' + 1), 1, 1);
                    num3 += 1;
                }
            }
        }

        // Particle names use the form three-digit id + "_" + one digit, for all 1000 character
        // slots. For example, character 123 gets "123_0" to "123_4". The carry works like the one
        // above, but shifted one position left because there is no leading letter.
        s_CharParticleNames = new string[MAX_CHARACTER_COUNT*2][];
        sb = new StringBuilder("000_0");
        num1 = 0; num2 = 0; num3 = 0;

        for (int i = 0; i < MAX_CHARACTER_COUNT * 2; ++i)
        {
            s_CharParticleNames[i] = new string[MAX_CHARAC_PARTICLE_COUNT];
            for (int j = 0; j < MAX_CHARAC_PARTICLE_COUNT; ++j)
            {
                s_CharParticleNames[i][j] = sb.ToString();
                sb.Replace((char)(j + (int)'0'), (char)(j + (int)'0' + 1), 4, 1);
            }

            sb.Replace('5', '0', 4, 1);
            sb.Replace((char)(num1 + (int)'0'), (char)(num1 + (int)'0' + 1), 2, 1);
            num1 += 1;
            if (num1 >= 10)
            {
                num1 = 0;
                sb.Replace(':', '0', 2, 1);
                sb.Replace((char)(num2 + (int)'0'), (char)(num2 + (int)'0' + 1), 1, 1);
                num2 += 1;
                if (num2 >= 10)
                {
                    num2 = 0;
                    sb.Replace(':', '0', 1, 1);
                    sb.Replace((char)(num3 + (int)'0'), (char)(num3 + (int)'0' + 1), 0, 1);
                    num3 += 1;
                }
            }
        }
    }

    /// <summary>
    /// Schedules a relaunch of this app's launch intent through the Android AlarmManager about 100
    /// ms from now, then ends the Java process with System.exit(0). Only Android provides these
    /// Java classes.
    /// </summary>
    private void RestartAppForAOS()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");

		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getBaseContext");
		AndroidJavaObject intentObj = context.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getLaunchIntentForPackage", context.Call<string>("getPackageName"));
		AndroidJavaObject applicationContext =  currentActivity.Call<AndroidJavaObject>("getApplicationContext");
		// FLAG_CANCEL_CURRENT replaces any pending intent still registered with the same request
		// code, so only one relaunch is queued.
		AndroidJavaObject pendingIntentObj = pendingIntentClass.CallStatic<AndroidJavaObject>("getActivity", applicationContext, 123456, intentObj, pendingIntentClass.GetStatic<int>("FLAG_CANCEL_CURRENT"));
		AndroidJavaClass alarmManagerClass = new AndroidJavaClass("android.app.AlarmManager");
		AndroidJavaClass javaSystemClass = new AndroidJavaClass("java.lang.System");

		AndroidJavaObject alarmManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "alarm");
		long time = javaSystemClass.CallStatic<long>("currentTimeMillis") + 100;
		alarmManager.Call("set", alarmManagerClass.GetStatic<int>("RTC"), time, pendingIntentObj);

		javaSystemClass.CallStatic("exit", 0);
    }

    /// <summary>
    /// Sets the frame rate and applies the letterbox once at startup. It applies it again two
    /// seconds later, once Screen.width and Screen.height have settled, and only then sets
    /// _isStarted.
    /// </summary>
    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        SetResolution();
        yield return new WaitForSeconds(2f);
        _isStarted = true;
        SetResolution();
    }

    /// <summary>
    /// Records a server time in seconds together with the local unscaled time it arrived at.
    /// CurTime then counts up from this pair.
    /// </summary>
    public void GetTime(int curTime)
    {
        CurTime = curTime;
        recvTime.Value = curTime;
        recvUnscaledTime = Time.unscaledTime;
    }

    public int CurTime
    {
        get
        {
            // Adds the whole seconds of unscaled time since the last GetTime call. For example,
            // received 1000 at unscaledTime 50.0 and read at 53.7 gives 1000 + 3 = 1003. Unscaled
            // time is used so that Time.timeScale changes don't slow the clock.
            curTime.Value = recvTime.Value + (int)(Time.unscaledTime - recvUnscaledTime);
            return curTime.Value;
        }

        set
        {
            curTime.Value = value;
        }
    }

    /// <summary>
    /// Reads CurTime as seconds since 1970-01-01 00:00 and returns that instant moved forward by a
    /// fixed nine hours.
    /// </summary>
    public DateTime CurDateTime
    {
        get
        {
            DateTime t = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            t = t.Add(new TimeSpan(0, 0, CurTime));
            t = t.AddHours(9);

            return t;
        }
    }

    /// <summary>
    /// Fits the content into a 16:9 area by comparing Screen.width/16 with Screen.height/9. It
    /// shrinks the viewport of each camera that has a CamViewportRect into the centre, and covers
    /// the leftover strips with BlackScissor cameras. It creates those camera objects once and
    /// reuses them on later calls.
    /// </summary>
    public void SetResolution()
    {
        Camera[] cams = Camera.allCameras;

        _screenWidth = Screen.width;
        _screenHeight = Screen.height;

        float widthUnit = _screenWidth / 16;
        float heightUnit = _screenHeight / 9;

        // A wider screen gets bars at the sides. A taller or exactly 16:9 screen takes the else
        // branch, where an exact 16:9 screen gives rate 0 and bars of zero height.
        if (widthUnit > heightUnit)
        {
            if(_objLeftScissor == null)
            {
                _objLeftScissor = GameObject.Instantiate(BlackScissor) as GameObject;
            }

            if(_objRightScissor == null)
            {
                _objRightScissor = GameObject.Instantiate(BlackScissor) as GameObject;
            }

            // rate is the fraction of the width covered by each side bar. For 2400x1080: widthUnit
            // 150, heightUnit 120, rate = 15/150 = 0.1. That leaves 80% of the width, 1920 px,
            // which is 16:9 against 1080.
            float rate = (widthUnit - heightUnit) * 0.5f;
            rate /= widthUnit;

            foreach (var camera in cams)
            {
                CamViewportRect camR = camera.GetComponent<CamViewportRect>();
                if (camR == null) continue;

                // Maps the camera's designed rect into the centre band: x = rate + x * (1 -
                // 2*rate), and width scaled by (1 - 2*rate). With rate 0.1, a full-screen rect
                // becomes x 0.1, width 0.8. The term _screenWidth * rate / _screenWidth is simply
                // rate.
                camera.rect = new Rect((_screenWidth * rate / _screenWidth) + (camR.viewportRect.x * (1 - 2 * rate)), camR.viewportRect.y,
                    (camR.viewportRect.width * (1 - 2 * rate)),  camR.viewportRect.height);
            }
            // The left bar covers [0, rate] and the right bar covers [1 - rate, 1] of the width,
            // at full height.
            _objLeftScissor.GetComponent<Camera>().rect = new Rect(0, 0, (_screenWidth * rate / _screenWidth), 1f);
            _objRightScissor.GetComponent<Camera>().rect = new Rect(((_screenWidth - _screenWidth * rate) / _screenWidth), 0, (_screenWidth * rate / _screenWidth), 1f);
        }
        else
        {
            if(_objTopScissor == null)
            {
                _objTopScissor = GameObject.Instantiate(BlackScissor) as GameObject;
            }

            if(_objBottomScissor == null)
            {
                _objBottomScissor = GameObject.Instantiate(BlackScissor) as GameObject;
            }

            // Here rate is the fraction of the height covered by each bar. For 1440x1080:
            // widthUnit 90, heightUnit 120, rate = 15/120 = 0.125. That leaves 810 px of height,
            // which is 16:9 against 1440.
            float rate = (heightUnit - widthUnit) * 0.5f;
            rate /= heightUnit;

            foreach(var camera in cams)
            {
                CamViewportRect camR = camera.GetComponent<CamViewportRect>();
                if (camR == null) continue;

                // Same mapping on the vertical axis: y = rate + y * (1 - 2*rate), with height
                // scaled by (1 - 2*rate).
                camera.rect = new Rect(camR.viewportRect.x, (_screenHeight * rate / _screenHeight) + (camR.viewportRect.y * (1 - 2 * rate)),
                    camR.viewportRect.width,  (camR.viewportRect.height * (1 - 2 * rate)));
            }
            _objTopScissor.GetComponent<Camera>().rect = new Rect(0, 0, 1f, (_screenHeight * rate / _screenHeight));
            _objBottomScissor.GetComponent<Camera>().rect = new Rect(0, (_screenHeight - _screenHeight * rate) / _screenHeight, 1f, (_screenHeight * rate / _screenHeight));
        }
    }

    /// <summary>
    /// Swaps the shader on the sprite material of every loaded character icon and weapon atlas.
    /// Slots that are not loaded yet are skipped. They get the scene shader later, when
    /// GetCharacIconAtlas or GetWeaponAtlas loads them.
    /// </summary>
    public void SetCharacAndWeaponShaders(Shader shader)
    {
        foreach (UIAtlas a in characIconAtlas)
        {
            if (a != null) SetShader(a, shader);
        }

        foreach( UIAtlas a in weaponAtlas)
        {
            if (a != null) SetShader(a, shader);
        }
    }

    private void SetShader(UIAtlas atlas, Shader shader)
    {
        atlas.spriteMaterial.shader = shader;
    }

    public void PerfectResolution()
    {
        StartCoroutine(_PerfectResolution());
    }

    /// <summary>
    /// Applies the letterbox now and again at about 0.25, 0.75 and 1.25 seconds, so a screen size
    /// that changes during that window still ends up covered.
    /// </summary>
    IEnumerator _PerfectResolution()
    {
        SetResolution();
        yield return new WaitForSeconds(0.25f);
        SetResolution();
        yield return new WaitForSeconds(0.5f);
        SetResolution();
        yield return new WaitForSeconds(0.5f);
        SetResolution();
    }

    /// <summary>
    /// Weapon atlases are cached per slot with no reference count. They stay until
    /// ClearCharacAtlasAndMats empties the array. The current scene shader is set on every call, so
    /// a cached atlas follows the switch between the Play scene and other scenes.
    /// </summary>
    public void GetWeaponAtlas(int weaponId, Action<UIAtlas> callback)
    {
        int atlasIdx = GetWeaponAtlasIdx(weaponId);

        UIAtlas atlas = weaponAtlas[atlasIdx];
        if (atlas == null)
        {
            D.LoadAsset<GameObject>("Weapons" + atlasIdx, (GameObject prefab) =>
            {
                atlas = prefab.GetComponent<UIAtlas>();
                weaponAtlas[atlasIdx] = atlas;
				// Runs inside the D.LoadAsset callback, so the callback given by the caller
				// receives the atlas only after the prefab arrives.
				SetShader(atlas, GetCurSceneShader);
                callback(atlas);
            });
        }
        else
        {
			SetShader(atlas, GetCurSceneShader);
            callback(atlas);
        }
    }

    /// <summary>
    /// Maps a weapon id to a weapon atlas slot, which also names the bundle "Weapons" + slot. Ids
    /// that are not listed, such as 30 or 400, fall to the default slot 12.
    /// </summary>
    public int GetWeaponAtlasIdx(int weaponId)
    {
        switch (weaponId)
        {
            case 0: // wizard
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 10:
                return 0;
            case 11: // assas
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
                return 1;
            case 20://fighter
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 50:
            case 51:
            case 52:
                return 2;
            case 53://warrior
            case 54:
            case 55:
            case 56:
            case 57:
            case 58:
            case 59:
            case 60:
            case 61:
                return 3;
            case 62://spearman
            case 63:
            case 64:
            case 65:
            case 66:
            case 67:
            case 68:
            case 69:
            case 70:
                return 4;
            case 71://bard
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 100:
            case 101:
                return 5;
            case 102:// executor
            case 103:
            case 104:
            case 105:
            case 106:
            case 107:
            case 108:
            case 109:
            case 110:
                return 6;
            case 111:// arbalist
            case 112:
            case 113:
            case 114:
            case 115:
            case 116:
            case 117:
            case 118:
            case 119:
                return 7;
            case 120:// commander
            case 121:
            case 122:
            case 123:
            case 124:
            case 125:
			case 126:
			case 127:
            case 128:
                return 8;
            case 129:// reaver
            case 130:
            case 131:
            case 200:
            case 201:
            case 202:
            case 203:
            case 204:
            case 205:
            case 206:
            case 207:
            case 208:
                return 9;
            case 209:
            case 210:
            case 211:
            case 212:
            case 213:
            case 214:
            case 215:
            case 216:
            case 217:
            case 218:
                return 10;
            case 219:
            case 220:
            case 221:
            case 222:
            case 223:
            case 224:
            case 225:
            case 226:
                return 11;
            case 495:
            case 496:
            case 497:
            case 498:
            case 503:
                return 12;
            case 390:
            case 391:
            case 392:
            case 393:
            case 394:
            case 395:
            case 396:
            case 397:
                return 13;
            // Range pattern for ids 300 to 323 inclusive. None of the constant cases above fall in
            // this range, so it doesn't shadow any of them.
            case int umId when umId >= 300 && umId <= 323:
                return 14;
            default:
                return 12;
        }
    }

    /// <summary>
    /// Works like GetWeaponAtlas, but for magic icons. GetMagicAtlasIdx returns 0 for every id, so
    /// every magic id shares slot 0 and the bundle "MagicIcons0".
    /// </summary>
    public void GetMagicAtlas(int magicId, Action<UIAtlas> callback)
    {
        int atlasIdx = GetMagicAtlasIdx(magicId);

        UIAtlas atlas = magicAtlas[atlasIdx];
        if (atlas == null)
        {
            D.LoadAsset<GameObject>("MagicIcons" + atlasIdx, (GameObject prefab) =>
            {
                atlas = prefab.GetComponent<UIAtlas>();
                magicAtlas[atlasIdx] = atlas;
				SetShader(atlas, GetCurSceneShader);
                callback(atlas);
            });
        }
        else
        {
			SetShader(atlas, GetCurSceneShader);
            callback(atlas);
        }
    }

    private int GetMagicAtlasIdx(int magicId)
    {
        return 0;
    }

    /// <summary>
    /// Explicit ids are matched first and the default falls back to id ranges, so a listed id
    /// overrides its range. For example, 98 maps to 18 even though 81 to 107 otherwise maps to 21.
    /// The largest slot returned is 30, so the monster atlas arrays need at least 31 entries.
    /// </summary>
    public int GetMonsterAtlasIdx(int monId)
    {
        switch (monId)
        {
            case 395:
                return 0;
            case 194:
            case 198:
            case 241:
            case 295:
            case 388:
                return 14;
            case 244:
            case 291:
            case 293:
            case 294:
                return 13;
            case 195:
            case 247:
            case 298:
            case 299:
                return 12;
            case 192:
            case 196:
            case 197:
            case 199:
            case 292:
            case 297:
                return 15;
            case 296:
            case 389:
                return 16;
            case 287:
            case 288:
            case 289:
            case 290:
            case 332:
                return 17;
            case 390:
            case 330:
            case 98:
                return 18;
            case 331:
            case 333:
            case 108:
                return 19;
            case 284:
            case 285:
            case 334:
                return 20;
            case 191:
                return 21;
            case 206:
            case 207:
            case 208:
                return 22;
            case 209:
            case 212:
            case 213:
                return 23;
            case 210:
            case 214:
            case 221:
                return 24;
            case 211:
            case 218:
            case 222:
                return 25;
            case 215:
            case 216:
                return 26;
            case 219:
            case 220:
            case 223:
                return 27;
            case 217:
            case 335:
                return 28;
            case 375:
            case 376:
                return 29;
            case 373:
            case 374:
                return 30;
            // Range fallback: below 32 gives 0, 32 to 56 gives 1, 57 to 80 gives 2, 81 to 107
            // gives 21, 108 to 205 gives 5, 206 to 254 gives 10, 255 to 258 gives 11, and anything
            // higher gives 7. Negative ids also give 0.
            default:
                if (monId < 32)
                    return 0;
                else if (monId < 57)
                    return 1;
                else if (monId < 81)
                    return 2;
                else if (monId >= 81 && monId <= 107)
                    return 21;
                else if (monId < 206)
                    return 5;
                else if (monId < 255)
                    return 10;
                else if (monId < 259)
                    return 11;
                else
                    return 7;

        }
    }

    /// <summary>
    /// Delivers the atlas for monId, takes one reference on its slot, and then releases the slot of
    /// delMonId if delMonId is non-negative. A negative monId only releases delMonId. Releasing
    /// here never unloads anything by itself; UpdateMonAtlasMemory does that later for slots whose
    /// count is at or below zero.
    /// </summary>
    public void GetMonAtlas(int monId, int delMonId, Action<UIAtlas> callback)
    {
        if (monId < 0)
        {
            if (delMonId >= 0)
                DestroyedMonster(delMonId);
            return;
        }

        // The Play scene uses playMonsterAtlas and the "PlayMonsters" bundles, and every other
        // scene uses monsterAtlas and "Monsters". Both share one _monRefCount per slot.
        UIAtlas[] atlases = TaldaNixManager.IsScene("Play") ? playMonsterAtlas : monsterAtlas;
        string bundleName = TaldaNixManager.IsScene("Play") ? "PlayMonsters" : "Monsters";

        int atlasIdx = GetMonsterAtlasIdx(monId);

        UIAtlas atlas = atlases[atlasIdx];
        if (atlas != null)
        {
            if (callback != null)
                callback(atlas);
            // The new id is referenced before the old one is released. Swapping between two
            // monsters of the same slot therefore never leaves the count at zero in between.
            ReferenceMonster(monId);
            if (delMonId >= 0)
                DestroyedMonster(delMonId);
            return;
        }

        // Nothing marks a load in progress. Two requests for the same empty slot before the first
        // callback runs each call D.LoadAsset, and each stores its result and adds its own
        // reference.
        D.LoadAsset<GameObject>(bundleName + atlasIdx, (atlasObj) =>
        {
            atlas = atlasObj.GetComponent<UIAtlas>();
            atlases[atlasIdx] = atlas;
            if (callback != null)
                callback(atlas);
            ReferenceMonster(monId);
            if (delMonId >= 0)
                DestroyedMonster(delMonId);
        });
    }

    /// <summary>
    /// Shader used for atlases loaded or refreshed in the current scene: playShader in the Play
    /// scene, lobbyShader in every other scene.
    /// </summary>
    public Shader GetCurSceneShader
    {
        get
        {
            if (TaldaNixManager.IsScene("Play"))
                return playShader;
            else
                return lobbyShader;
        }
    }

    private void ReferenceMonster(int monId)
    {
        int atlasIdx = GetMonsterAtlasIdx(monId);
        _monRefCount[atlasIdx]++;
    }

    private void DestroyedMonster(int monId)
    {
        int atlasIdx = GetMonsterAtlasIdx(monId);
        ReduceMonAtlasRefCount(atlasIdx);
    }

    /// <summary>
    /// Only lowers the count. The count may go below zero if releases outnumber references, and the
    /// slot stays loaded until the next UpdateMonAtlasMemory.
    /// </summary>
    void ReduceMonAtlasRefCount(int atlasIdx)
    {
        _monRefCount[atlasIdx]--;
    }

    /// <summary>
    /// Moves the single extra stage reference: the previous slot, if any, loses one and the new
    /// slot, if any, gains one. Passing -1 releases the hold without taking a new one.
    /// </summary>
    void TempAddMonRefCount(int atlasIdx)
    {
        if (_curStageMonAtlasIdx >= 0)
			_monRefCount[_curStageMonAtlasIdx]--;
		
        _curStageMonAtlasIdx = atlasIdx;
        if (_curStageMonAtlasIdx >= 0)
			_monRefCount[_curStageMonAtlasIdx]++;
	}

    /// <summary>
    /// Keeps the atlas of the given wave's monster held through TempAddMonRefCount, or drops the
    /// hold when there is no StageManager or the wave is past the end. A null entry for the wave
    /// leaves the current hold unchanged. It then clears both the lobby and play slots whose count
    /// is at or below zero.
    /// </summary>
    public void UpdateMonAtlasMemory(int wave)
    {
        if (StageManager.Instance != null && wave < StageManager.Instance.monsterInform.Length)
        {
            MonsterInform inform = StageManager.Instance.monsterInform[wave];
            if (inform != null)
            {
                int atlasIdx = GetMonsterAtlasIdx(inform.monId);
                TempAddMonRefCount(atlasIdx);
            }
        }
        else
        {
            TempAddMonRefCount(-1);         
        }

        // Walks playMonsterAtlas and indexes monsterAtlas with the same i. Awake gives both arrays
        // the same length.
        for (int i = 0; i < playMonsterAtlas.Length; ++i)
        {
            if (playMonsterAtlas[i] != null || monsterAtlas[i] != null)
            {
                if (_monRefCount[i] <= 0)
                {
                    playMonsterAtlas[i] = null;
                    monsterAtlas[i] = null;
                }
            }
        }
    }

	/// <summary>
	/// Lowers each positive count to zero and treats the stage hold as already released. Counts
	/// that are already negative are left as they are. Slots are cleared only by the next
	/// UpdateMonAtlasMemory.
	/// </summary>
	private void DestroyAllMon()
	{
        for (int i = 0; i < monsterAtlas.Length; ++i)
        {
            while (_monRefCount[i] > 0)
                ReduceMonAtlasRefCount(i);
        }
        _curStageMonAtlasIdx = -1;
	}

    public string GetMonsterName(int monId)
    {
        if (Localization.Exists("@MonName" + monId))
            return Localization.Get("@MonName" + monId);

        return Localization.Get("@MonNameDefault");
    }
    /// <summary>
    /// Listed ids go to icon atlas 3. Otherwise: below 101 gives 0, 101 to 200 gives 1, 201 to 307
    /// gives 2, 308 to 399 gives 3, and 400 or more gives 4, the atlas that CharacterType.Empty
    /// points to.
    /// </summary>
    private int GetCharacIconIdx(int characId)
    {
        switch (characId)
        {
            case 282:
            case 283:
            case 284:
            case 285:
            case 286:
            case 287:
            case 288:
            case 289:
            case 290:
            case 233:
            case 234:
            case 235:
            case 236:
            case 237:
            case 191:
            case 192:
            case 75:
            case 98:
                return 3;
            default:
                if (characId < 101)
                    return 0;
                else if (characId < 201)
                    return 1;
                else if (characId < 308)
                    return 2;
                else if (characId < 400)
                    return 3;
                else
                    return 4;
        }
    }

    /// <summary>
    /// Unlike the other atlas getters, this one loads through D.FastLoadAsset and returns the atlas
    /// directly without a callback. Icon atlases are not reference counted and
    /// ClearCharacAtlasAndMats does not clear them.
    /// </summary>
    public UIAtlas GetCharacIconAtlas(int characId)
    {
        int atlasIdx = GetCharacIconIdx(characId);
        if (characIconAtlas[atlasIdx] == null)
        {
            GameObject prefab = D.FastLoadAsset<GameObject>("CharacIcons" + atlasIdx);
            characIconAtlas[atlasIdx] = prefab.GetComponent<UIAtlas>();
            SetShader(characIconAtlas[atlasIdx], GetCurSceneShader);
        }
        return characIconAtlas[atlasIdx];
    }

    /// <summary>
    /// Same flow as GetMonAtlas, with the Play scene choosing playCharacAtlas and "PlayCharacs".
    /// The difference is that releasing a character can clear its slot at once, in
    /// ReduceCharacAtlasRefCount.
    /// </summary>
    public void GetCharacAtlas(int characId, int delCharacId, Action<UIAtlas> callback = null)
    {
        if (characId < 0)
        {
            if (delCharacId >= 0)
                DestroyedCharac(delCharacId);
            return;
        }

        UIAtlas[] atlases = TaldaNixManager.IsScene("Play") ? playCharacAtlas : characAtlas;
        string bundleName = TaldaNixManager.IsScene("Play") ? "PlayCharacs" : "Characs";

        int atlasIdx = GetCharacAtlasIdx(characId);

        UIAtlas atlas = atlases[atlasIdx];
        if (atlas != null)
        {
            callback(atlas);
            // Referencing the new id first matters here. If delCharacId is in the same slot,
            // releasing it first could drop the count to zero and clear the atlas that was just
            // handed to the callback.
            ReferenceCharac(characId);
            if (delCharacId >= 0)
                DestroyedCharac(delCharacId);
            return;
        }

        D.LoadAsset<GameObject>(bundleName + atlasIdx, (atlasObj) =>
        {
            atlas = atlasObj.GetComponent<UIAtlas>();
            atlases[atlasIdx] = atlas;
            callback(atlas);
            ReferenceCharac(characId);
            if (delCharacId >= 0)
                DestroyedCharac(delCharacId);
        });
    }

    private void ReferenceCharac(int characId)
    {
        int atlasIdx = GetCharacAtlasIdx(characId);
        _characRefCount[atlasIdx]++;
    }

    private void DestroyedCharac(int characId)
    {
        int atlasIdx = GetCharacAtlasIdx(characId);
        ReduceCharacAtlasRefCount(atlasIdx);
    }

    /// <summary>
    /// Clears the lobby and play slot together as soon as the count reaches zero or less.
    /// </summary>
    void ReduceCharacAtlasRefCount(int atlasIdx)
    {
        if (--_characRefCount[atlasIdx] <= 0)
        {
            characAtlas[atlasIdx] = null;
            playCharacAtlas[atlasIdx] = null;
        }
    }

    /// <summary>
    /// Walks every positive count down to zero. The last decrement of each slot clears that slot,
    /// while slots whose count was already zero or less keep any atlas they still hold.
    /// </summary>
    private void DestroyAllCharac()
    {
        for (int i = 0; i < characAtlas.Length; ++i)
        {
            while (_characRefCount[i] > 0)
                ReduceCharacAtlasRefCount(i);
        }
    }

    /// <summary>
    /// Skill icons are grouped 81 per atlas. The reference flow matches GetMonAtlas, and zero-count
    /// slots are cleared only by UpdateSkillIconAtlasMemory.
    /// </summary>
    public void GetSkillIconAtlas(int skillId, int delSkillId, Action<UIAtlas> callback)
	{
        if (skillId < 0)
        {
            if (delSkillId >= 0)
                DestroyedSkillIcon(delSkillId);
            return;
        }

        // Integer division picks the atlas: ids 0 to 80 give slot 0, ids 81 to 161 give slot 1,
        // and id 200 gives slot 2.
        int atlasIdx = skillId / 81;

        UIAtlas atlas = skillIconAtlas[atlasIdx];
		if(atlas != null)
		{
			callback(atlas);
            ReferenceSkillIcon(skillId);
            if (delSkillId >= 0)
                DestroyedSkillIcon(delSkillId);
            return;
		}

		D.LoadAsset<GameObject>("SkillIcons" + atlasIdx, (atlasObj) =>
		{
			atlas = atlasObj.GetComponent<UIAtlas>();
            skillIconAtlas[atlasIdx] = atlas;
            callback(atlas);
            ReferenceSkillIcon(skillId);
            if (delSkillId >= 0)
                DestroyedSkillIcon(delSkillId);
		});
	}

    void ReferenceSkillIcon(int iconId)
    {
        int atlasIdx = iconId / 81;
        _skillIconRefCount[atlasIdx]++;
    }

    void DestroyedSkillIcon(int iconId)
    {
        int atlasIdx = iconId / 81;
        ReduceSkillIconAtlasRefCount(atlasIdx);
    }

    void ReduceSkillIconAtlasRefCount(int atlasIdx)
    {
        _skillIconRefCount[atlasIdx]--;
    }

    /// <summary>
    /// Clears cached skill icon slots whose count is at or below zero. Slots that are already empty
    /// are skipped.
    /// </summary>
    public void UpdateSkillIconAtlasMemory(int wave)
    {
		for (int i = 0; i < skillIconAtlas.Length; ++i)
		{
			if (skillIconAtlas[i] != null && _skillIconRefCount[i] <= 0)
            {
				skillIconAtlas[i] = null;
            }
		}
	}

	private void DestroyAllSkillIcons()
	{
        for (int i = 0; i < skillIconAtlas.Length; ++i)
        {
            while (_skillIconRefCount[i] > 0)
                ReduceSkillIconAtlasRefCount(i);
        }
	}
	
	/// <summary>
	/// Zeroes every character, monster, buff and skill icon count and empties the weapon and magic
	/// caches. UpdateMemory then clears the zero-count monster and skill slots and asks Unity to
	/// unload assets that nothing references.
	/// </summary>
	public void ClearCharacAtlasAndMats()
    {
        DestroyAllCharac();
        DestroyAllMon();
        DestroyAllBuff();
        DestroyAllSkillIcons();

        for (int i = 0; i < weaponAtlas.Length; ++i)
			weaponAtlas[i] = null;
		
        for (int i = 0; i < magicAtlas.Length; ++i)
			magicAtlas[i] = null;

        UpdateMemory();
    }

    /// <summary>
    /// UpdateMonAtlasMemory(0) holds the atlas of wave 0 if a StageManager with monsters exists.
    /// After a full clear, that one monster slot can therefore stay loaded.
    /// Resources.UnloadUnusedAssets runs last so the slots nulled just before it no longer count as
    /// references.
    /// </summary>
    public void UpdateMemory()
    {
		UpdateMonAtlasMemory(0);
        UpdateSkillIconAtlasMemory(0);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Character index at which GetNarrowCharacName breaks the name onto two lines. Only the Korean
    /// table has entries, and 0 means no break for any other language or any unlisted id.
    /// </summary>
    public int GetCharacNameCutIdx(int characId)
    {
        switch (Localization.language)
        {
            case "Chinese" :
                return 0;
            case "Korean" :
                switch (characId)
                {
                    case 66:
                        return 3;
                    case 99:
                        return 3;
                    case 101:
                        return 3;
                    case 104:
                        return 4;
                    case 129:
                        return 4;
                    case 135:
                        return 3;
                    case 138:
                        return 3;
                    case 140:
                    case 141:
                        return 5;
                    case 191:
                        return 3;
                    case 192:
                        return 3;
                    case 193:
                        return 4;
                    case 199:
                        return 3;
                    case 208:
                        return 2;
                    case 209:
                        return 3;
                    case 210:
                        return 3;
                    case 222:
                        return 3;
                    case 235:
                        return 2;
                    case 228:
                        return 3;
                    case 230:
                        return 3;
                    case 231:
                        return 4;
                    case 291:
                        return 4;
                    case 294:
                        return 4;
                    case 299:
                        return 3;
                    case 300:
                        return 3;
                    case 301:
                        return 4;
                    case 303:
                        return 3;
                    case 305:
                        return 4;
                    case 306:
                        return 3;
                    case 308:
                        return 4;
                    case 381:
                        return 5;
                    case 382:
                        return 3;
                    case 383:
                        return 3;
                    case 386:
                        return 5;
                    case 387:
                        return 5;
                    case 407:
                        return 5;
                    case 409:
                        return 4;
                    case 410:
                    case 411:
                    case 412:
                    case 413:
                    case 414:
                    case 415:
                        return 4;
                    case 420:
                    case 421:
                    case 422:
                    case 423:
                    case 424:
                    case 425:
                        return 2;
                    default:
                        return 0;
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// For example, with cut index 3 a six-character name "ABCDEF" becomes "ABC\nDEF".
    /// StringBuilder.Insert throws if the index is past the end, so each table entry has to fit the
    /// length of its localised name.
    /// </summary>
    public string GetNarrowCharacName(int characId)
    {
        int cutIdx = GetCharacNameCutIdx(characId);
        if (cutIdx <= 0)
            return GetCharacName(characId);

        StringBuilder sb = new StringBuilder(GetCharacName(characId));
        sb.Insert(cutIdx, '\n');
        return sb.ToString();
    }

    public string GetCharacName(int characId)
    {
        if (Localization.Exists("@CharacName" + characId))
            return Localization.Get("@CharacName" + characId);
        else
            return Localization.Get("@CharacNameNone");
    }

    /// <summary>
    /// Returns the stored array itself, so a change the caller makes to it changes characPrices
    /// too.
    /// </summary>
    public int[] GetCharacBuyPrice(int characId)
	{
		return characPrices[characId];
	}

    public float GetCharacAtkPowerUnit(int characId)
    {
        return 0.05f;
    }

    public float GetCharacAtkRateUnit(int characId)
    {
        return 0.03f;
    }

    /// <summary>
    /// Maps a character id to a body atlas slot, which also names the bundle "Characs" or
    /// "PlayCharacs" + slot. Unlisted ids fall to slot 21, the same slot as the explicit ids 17,
    /// 194 and 401 to 405. The largest slot is 69, so the character atlas arrays need at least 70
    /// entries.
    /// </summary>
    public int GetCharacAtlasIdx(int characId)
	{
        switch (characId)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
                return 0;
            case 139:
			case 224:
			    return 1;
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 57:
                return 2;
            case 58:
            case 59:
            case 60:
            case 61:
            case 62:
            case 63:
            case 64:
                return 3;
            case 72:
            case 73:
            case 74:
            case 99:
            case 129:
            case 130:
                return 4;
            case 100:
            case 101:
            case 102:
            case 196:
                return 5;
            case 21:
            case 103:
            case 105:
            case 106:
            case 126:
            case 193:
                return 6;
            case 22:
            case 107:
            case 108:
            case 109:
            case 110:
                return 7;
            case 65:
            case 66:
            case 111:
            case 112:
            case 113:
                return 8;
            case 23:
            case 114:
            case 115:
            case 116:
            case 117:
                return 9;
            case 118:
            case 119:
            case 120:
            case 121:
                return 10;
            case 67:
            case 68:
            case 122:
            case 123:
            case 124:
                return 11;
            case 125:
            case 199:
            case 203:
                return 12;
            case 16:
            case 200:
            case 202:
                return 13;
            case 201:
            case 205:
            case 206:
                return 14;
            case 14:
            case 208:
            case 209:
                return 15;
            case 210:
            case 211:
                return 16;
            case 6:
            case 7:
            case 15:
            case 212:
            case 213:
                return 17;
            case 69:
            case 216:
            case 217:
                return 18;
            case 134:
            case 219:
            case 220:
                return 19;
            case 70:
            case 140:
            case 223:
                return 20;
            case 17:
            case 194:
            case 295:
            case 401:
            case 402:
            case 403:
            case 404:
            case 405:
            case 450:
            case 451:
            case 452:
            case 453:
                return 21;
            case 18:
            case 128:
            case 294:
                return 22;
            case 207:
            case 214:
                return 23;
            case 19:
            case 104:
            case 218:
			    return 24;
            case 20:
            case 204:
            case 215:
                return 25;
            case 231:
            case 291:
                return 26;
            case 71:
            case 127:
            case 141:
            case 232:
                return 27;
            case 303:
                return 28;
            case 302:
                return 29;
            case 300:
                return 30;
            case 306:
                return 31;
            case 301:
                return 32;
            case 50:
            case 221:
            case 222:
            case 386:
                return 33;
            case 51:
            case 131:
            case 132:
            case 133:
            case 230:
                return 34;
            case 304:
                return 35;
            case 305:
                return 36;
            case 296:
            case 307:
                return 37;
            case 195:
            case 225:
            case 233:
                return 38;
            case 227:
            case 298:
                return 39;
            case 135:
            case 136:
            case 137:
            case 228:
                return 40;
            case 292:
            case 293:
                return 41;
            case 138:
            case 197:
            case 226:
                return 42;
            case 198:
            case 229:
            case 297:
                return 43;
            case 299:
                return 44;
            case 389:
                return 45;
            case 388:
                return 46;
            case 75:
            case 288:
                return 47;
            case 289:
            case 290:
                return 48;
            case 192:
            case 287:
                return 49;
            case 234:
                return 50;
            case 98:
            case 308:
                return 51;
            case 284:
            case 285:
            case 286:
                return 52;
            case 387:
                return 53;
            case 385:
                return 54;
            case 384:
                return 55;
            case 383:
                return 56;
            case 382:
                return 57;
            case 381:
                return 58;
            case 379:
            case 380:
                return 59;
            case 283:
                return 60;
            case 378:
                return 61;
            case 191:
            case 235:
                return 62;
            case 236:
            case 237:
                return 63;
            case 282:
                return 64;
            case 377:
                return 65;
            case 375:
                return 66;
            case 376:
                return 67;
            case 373:
                return 68;
            case 374:
                return 69;
            default:
				return 21;
		}
	}

	public int GetCharacHiddenStartIdx(int grade)
	{
		return characHiddenStartIdx[grade];
	}

	/// <summary>
	/// Falls back to indices 0 to 7 when the min table is missing or the max table is empty.
	/// Otherwise it reads both tables at the grade index.
	/// </summary>
	public void GetCharacGradeNumberMinMax(int grade, out int minIdx, out int maxIdx)
	{
        if (characGradeMinIdx == null || characGradeMaxIdx.Length <= 0)
		{ minIdx = 0; maxIdx = 7; }
		else
		{
			minIdx = characGradeMinIdx[grade];
			maxIdx = characGradeMaxIdx[grade];
		}
	}

    /// <summary>
    /// Grade 0 gives 1, grades 1 to 5 give 5 × (grade + 1), for example grade 3 gives 20, and every
    /// other grade gives 35.
    /// </summary>
    public int GetCharacMaxLevel(int grade)
	{
		switch (grade)
		{
			case 0: return 1;
			case 1: return 10;
			case 2: return 15;
			case 3: return 20;
			case 4: return 25;
			case 5: return 30;
			default: return 35;
		}
	}

	/// <summary>
	/// Grade bands by id: below 10 or 407 to 409 is 1, below 50 is 2, below 100 is 3, below 200 is
	/// 4, below 300 is 5, below 390 is 6. Negative ids and every other id from 390 up are 0. For
	/// example, 150 is grade 4.
	/// </summary>
	public int GetCharacGrade(int privateId)
	{
		if (privateId < 0)
			return 0;
		else if (privateId < 10 || (privateId >= 407 && privateId <= 409))
			return 1;
		else if (privateId < 50)
			return 2;
		else if (privateId < 100)
			return 3;
		else if (privateId < SUB_CHARACTER_COUNT)
			return 4;
		else if (privateId < 300)
			return 5;
		else if (privateId < 390)
			return 6;
		else
			return 0;
	}

	/// <summary>
	/// Uses the same id bands as GetCharacGrade, plus fixed colours for ids 497, 498 and
	/// MAX_CHARACTER_COUNT. Negative ids fall into the first band. Every other id from 390 up gets
	/// white.
	/// </summary>
	public Color GetCharacGradeOneColor(int privateId)
    {
        if (privateId < 10)
            return new Color32(150, 100, 80, 255);
        else if (privateId < 50)
            return new Color32(229, 238, 247, 255);
        else if (privateId < 100)
            return new Color32(248, 226, 136, 255);
        else if (privateId < SUB_CHARACTER_COUNT)
            return new Color32(43, 194, 135, 255);
        else if (privateId < 300)
            return new Color32(60, 158, 232, 255);
        else if (privateId < 390)
            return new Color32(155, 64, 235, 255);
        else if (privateId == 497)
            return new Color(0.5f, 0.78f, 1);
        else if (privateId == 498)
            return new Color(1, 0.5f, 1);
        else if (privateId == MAX_CHARACTER_COUNT)
            return new Color(1, 0.5f, 0.5f);
        else
            return Color.white;
    }

    /// <summary>
    /// Two-colour gradient for a character's name: the grade colour on top, fading to half-way
    /// to white at the bottom.
    /// </summary>
    public void GetCharacGradeColor(int privateId, ref Color32 top, ref Color32 bottom)
    {
        top = GetCharacGradeOneColor(privateId);
        // Each channel is averaged with 255 using int arithmetic, so the byte cast can't overflow.
        // For example, top (150,100,80) gives bottom (202,177,167).
        bottom = new Color32((byte)((top.r + 255) / 2), (byte)((top.g + 255) / 2), (byte)((top.b + 255) / 2), top.a);
    }

    public string GetSkillName(int skillId)
    {
        if (Localization.Exists("@SkillName" + skillId))
            return Localization.Get("@SkillName" + skillId);
        else
            return Localization.Get("@SkillNameDefault");
    }

    /// <summary>
    /// Same reference flow as GetCharacAtlas, with slots taken from BuffManager.GetBuffAtlasIdx and
    /// loaded from "Buffs" + slot. The callback also receives buffId, so a caller with several
    /// requests in flight can tell which one the atlas answers.
    /// </summary>
    public void GetBuffAtlas(int buffId, int preBufId, Action<int, UIAtlas> callback)
	{
        if (buffId < 0)
        {
            if (preBufId >= 0)
                DestroyedBuff(preBufId);
            return;
        }

        int atlasIdx = BuffManager.GetBuffAtlasIdx(buffId);
		UIAtlas atlas = buffAtlas[atlasIdx];
		if(atlas != null)
		{
            callback (buffId, atlas);
            ReferenceBuff(buffId);
            if (preBufId >= 0)
                DestroyedBuff(preBufId);
            return;
        }

		D.LoadAsset<GameObject>("Buffs" + atlasIdx, (atlasObj) =>
		{
			atlas = atlasObj.GetComponent<UIAtlas>();
            buffAtlas[atlasIdx] = atlas;
            callback (buffId, atlas);
            ReferenceBuff(buffId);
            if (preBufId >= 0)
                DestroyedBuff(preBufId);
        });
	}

    public void ReferenceBuff(int buffId)
    {
        int atlasIdx = BuffManager.GetBuffAtlasIdx(buffId);
        _buffRefCount[atlasIdx]++;
    }

    public void DestroyedBuff(int buffId)
    {
        int atlasIdx = BuffManager.GetBuffAtlasIdx(buffId);
        ReduceBuffAtlasRefCount(atlasIdx);
    }

    /// <summary>
    /// Like the character version, clears the buff slot as soon as its count reaches zero or less.
    /// </summary>
    void ReduceBuffAtlasRefCount(int atlasIdx)
    {
        if (--_buffRefCount[atlasIdx] <= 0)
            buffAtlas[atlasIdx] = null;
    }

    private void DestroyAllBuff()
    {
        for (int i = 0; i < buffAtlas.Length; ++i)
        {
            while (_buffRefCount[i] > 0)
                ReduceBuffAtlasRefCount(i);
        }
    }

    /// <summary>
    /// The order of checks matters. 600 to 699 is tested first, so 600 is climbTop even though the
    /// daily test includes it. The bands are: below 500 (negatives included) normal, 500 to 599
    /// daily, 1000 to 1999 abyss, 2000 to 3999 temple, 10000 to 19999 descend, and 20000 or more
    /// hidden. The gaps 700 to 999 and 4000 to 9999 are none.
    /// </summary>
    public IngameStageType GetIngameStageType(int stageId)
    {
        if (stageId >= 600 && stageId < 700)
            return IngameStageType.climbTop;
        else if (stageId < MAX_CHARACTER_COUNT)
            return IngameStageType.normal;
        else if (stageId >= MAX_CHARACTER_COUNT && stageId <= 600)
            return IngameStageType.daily;
        else if (stageId >= 1000 && stageId < 2000)
            return IngameStageType.abyss;
        else if (stageId >= 2000 && stageId < 4000)
            return IngameStageType.temple;
        else if (stageId >= 10000 && stageId < 20000)
            return IngameStageType.descend;
        else if (stageId >= 20000)
            return IngameStageType.hidden;
        else
            return IngameStageType.none;
    }

    public GameObject LoadPrefab(string path, Transform parent, Vector3 localPos = default(Vector3))
    {
        return LoadPrefab(path, parent, localPos, Vector3.one);
    }

    /// <summary>
    /// Loads a prefab from Resources and returns null if the path doesn't resolve. Otherwise it
    /// instantiates the prefab and optionally parents it. It then sets position, rotation and scale
    /// in local space.
    /// </summary>
    public GameObject LoadPrefab(string path, Transform parent, Vector3 localPos, Vector3 localScale)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null) return null;
        GameObject newObj = Instantiate(prefab);
        if (parent != null)
        {
            // Setting transform.parent keeps the world placement, so the local values set right
            // after it are what finally place the object relative to the parent.
            newObj.transform.parent = parent;
        }
        newObj.transform.localPosition = localPos;
        newObj.transform.localEulerAngles = Vector3.zero;
        newObj.transform.localScale = localScale;

        return newObj;
    }

    /// <summary>
    /// Builds an NGUI colour tag of six lowercase hex digits, without alpha. For example,
    /// (255,128,0) gives "[ff8000]".
    /// </summary>
    public string GetNGUIColorStyle(Color32 col)
    {
        StringBuilder str = new StringBuilder();
        str.Append("[");

        byte r = col.r;
        str.Append(GetAlphabet(r / 16));
        str.Append(GetAlphabet(r % 16));
        byte g = col.g;
        str.Append(GetAlphabet(g / 16));
        str.Append(GetAlphabet(g % 16));
        byte b = col.b;
        str.Append(GetAlphabet(b / 16));
        str.Append(GetAlphabet(b % 16));

        str.Append("]");
        return str.ToString();
    }

    /// <summary>
    /// Turns one nibble, 0 to 15, into a hex digit: 0 to 9 become '0' to '9' and 10 to 15 become
    /// 'a' to 'f'.
    /// </summary>
    char GetAlphabet(int val)
    {
        if (val >= 10)
        {
            val -= 10;
            val += (int)'a';
        }
        else
        {
            val += (int)'0';
        }
        return (char)val;
    }

    public UnityEngine.Object GetResource(string path)
    {
        return Resources.Load(path);
    }

    public void ClearAllTextures(bool isPlayIngame)
    {
    }

    public int TestCall(int p)
    {
        return p + 1;
    }

    /// <summary>
    /// Debug dump of loaded textures. It first unloads unused assets and runs the garbage collector
    /// so the list shows only textures that are still alive.
    /// </summary>
    public void PrintAllTextures()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

        // Walks the list backwards and skips names that start with "d_". Each line shows the
        // texture's own size and a running total in KB.
        UnityEngine.Object[] objs = FindObjectsOfType(typeof(Texture2D));
        StringBuilder str = new StringBuilder(string.Empty);
        int total = 0;
        int textCnt = 0;
        for (int i = objs.Length - 1; i >= 0; --i)
        {
            if (objs[i].name.StartsWith("d_") == false)
            {
                total += Profiler.GetRuntimeMemorySize(objs[i]);
                str.Append(objs.Length - i);
                str.Append(" : ");
                str.Append(objs[i].name);
                str.Append(" / Mem : ");
                str.Append((Profiler.GetRuntimeMemorySize(objs[i]) / 1024).ToString());
                str.Append("KB / Total : ");
                str.Append(total / 1024);
                str.Append("KB ");
                str.Append("\n");
                // Flushes the log every 20 lines so that no single Debug.Log message grows too
                // large.
                if (++textCnt >= 20)
                {
                    textCnt = 0;
                    Debug.Log(str.ToString());
                    str = new StringBuilder();
                }
            }
        }

        str.Append("Total = " + Profiler.GetTotalAllocatedMemory() / 1024 + "KB");
        Debug.Log(str.ToString());
    }

    /// <summary>
    /// Leaves the game through the Android relaunch in RestartAppForAOS. The process ends and the
    /// app is started again shortly afterwards.
    /// </summary>
    public void OnExitGame()
    {
        RestartAppForAOS();
    }

    void OnApplicationPause(bool paused)
    {
        if (!_isStarted) return;
    }

    /// <summary>
    /// Detaches the crash listener's log handler and disconnects the chat client if one exists.
    /// </summary>
    void OnApplicationQuit()
    {
        Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;

        if (Singleton<ChatManager>.Instance != null && Singleton<ChatManager>.Instance.pClient != null)
        {
            Singleton<ChatManager>.Instance.pClient.disconnect();
        }
    }

    /// <summary>
    /// Unlike the other name getters, this returns an empty string when the key is missing instead
    /// of a default entry.
    /// </summary>
    public string GetResourceName(int id)
    {
        if (Localization.Exists("@ResourceName" + id))
            return Localization.Get("@ResourceName" + id);
        return string.Empty;
    }

    /// <summary>
    /// Posts the user id, the security type and two values as a form to blockHacker.php on
    /// logServerURL.
    /// </summary>
    public IEnumerator SendBlockHacker(MySecurity.MySecurityType secType, object val1, object val2)
    {
        WWWForm sendData = new WWWForm();

        sendData.AddField("userId", PlayerData.Instance.privateID);
        sendData.AddField("secType", secType.ToString());
        sendData.AddField("val1", val1.ToString());
        sendData.AddField("val2", val2.ToString());

        string api = logServerURL + "blockHacker.php";

        WWW www = new WWW(api, sendData);
        // Yields on the same request up to ten times. It logs each reply that has an error or the
        // text "0", and stops at the first reply that has neither.
        for(int i = 0; i < 10; ++i)
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || www.text == "0")
            {
                Debug.LogError("Can't Add to Blacklist!!\n" + www.error);
            }
            else
            {
                break;
            }
        }

        // An error or the text "1" in the final reply ends the session through OnExitGame.
        if (!string.IsNullOrEmpty(www.error) || www.text == "1")
        {
            Instance.OnExitGame();
        }
    }

    /// <summary>
    /// Returns the cached manager. When the cache is empty it searches the loaded scenes for a
    /// GameManager and caches the result, which may be null if none exists.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return _instance;
        }
    }
}
