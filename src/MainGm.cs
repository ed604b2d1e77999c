/*
 * Runs the main menu scene: sets the UI language, may show a startup Chartboost interstitial, and
 * plays an endless domino animation behind the menu. Start builds 20 normal sticks in a row along
 * x and 5 "infinite" sticks along z, all under root, then starts the music and the first push.
 * When the row's last stick is hit, MainLastStickCheck calls NormalEnd, which moves the camera to
 * its next preset, puts the row back and pushes the first stick again. Update turns Escape into a
 * quit alert unless a popup is open, and the button handlers hide the AdMob banner before loading
 * another scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using ChartboostSDK;

public class MainGm : MonoBehaviour
{
	AndroidJavaObject curActivity = null;
	AndroidJavaClass firstPluginJc = null;

    public GameObject Character;
    public GameObject PlayButton;
    public GameObject UserMapSettingButton;
    public MasterAudio Audio;
    public LoadLevelGm LoadLevel;
    public GameObject root;
    public Camera camera;
    public GameObject person;
    public UILabel title;
    

    public GameObject movieObject;
    Rigidbody[] NormalStick, InfiniteStick;
    /// <summary>
    /// Four camera positions, one x, y, z row each; CameraSet uses them in order and wraps after
    /// row 3, because GetLength(0) is 4.
    /// </summary>
    float[,] cameraInfo = new float[,]
    {
        {1288.388f,  696.4417f   , 69.77100f },    
        {-1248.463f,  696.4417f   , 93.02435f },    
        {1926.884f,  696.4417f   , 93.25300f },    
        {-205.1594f,  696.4417f   , -652.5984f }
    };
    

    /// <summary>
    /// Home positions of the 20 normal sticks, filled in Start and used by NormalEnd to put the row
    /// back.
    /// </summary>
    Vector3[] NormalStickInfo;
    TweenPosition cameraTwPo;
    TweenRotation cameraTwRo;
    int cameraPositionIndex = 0;
    
    public static bool isMainStart = true;
    LanguageManager lanquageManager;

    /// <summary>
    /// Chartboost's event is static, so it is paired with the removal in OnDisable; otherwise it
    /// could keep calling an instance that is disabled or destroyed.
    /// </summary>
    void OnEnable()
    {
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
    }

    void OnDisable()
    {
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
    }

    void Awake()
    {
        //언어설정
        lanquageManager = LanguageManager.Instance;
        string systemLang = lanquageManager.GetSupportedSystemLanguageCode();
        Debug.Log("systemLang:"+systemLang);
        
        //시스템 언어가 없으면, SmartLocalization 동작안함
        if(lanquageManager.IsLanguageSupported(systemLang))
        {
            lanquageManager.ChangeLanguage(systemLang);
        }
    }

    /// <summary>
    /// The flag is static, so it stays set across scene loads for the whole run, and later Starts
    /// stop requesting the interstitial.
    /// </summary>
    void didDisplayInterstitial(CBLocation location)
    {
        isFirstAdShowed = true;
    }

    /// <summary>
    /// Waits 3 seconds after Start before asking Chartboost for an interstitial at the default
    /// location.
    /// </summary>
    IEnumerator StartAd()
    {
        yield return new WaitForSeconds(3.0f);
        Debug.Log("ChartBoost Called!!!!!!!!!!!!");
        Chartboost.showInterstitial(CBLocation.Default);
    }

    void Start ()
    {
        Debug.Log("isFirstAdShowed: " + isFirstAdShowed);

        // Needs a scene object named "UnityAD" that has a UnityAdMgr component, or Find returns
        // null and this line throws.
        adMgr = GameObject.Find("UnityAD").GetComponent<UnityAdMgr>();
        adMgr.sceneChanged();
        
        // The interstitial is only requested when the native check passes and no display event has
        // come in yet, so if no ad was shown, the next visit to this scene asks again.
        if(nativeMgr.WhaffCheck())
        {
            if(!isFirstAdShowed)
            {
                StartCoroutine(StartAd());
            }
        }
		
	    isMainStart = true;

        UserMapSettingButton.SetActive(false);
        title.alpha = 0.9f;
        
        cameraTwPo = camera.GetComponent<TweenPosition>();
        cameraTwRo = camera.GetComponent<TweenRotation>();

        Character.GetComponent<Animation>().wrapMode = WrapMode.Loop;

        #region OBJ생성
        NormalStick = new Rigidbody[20];
        NormalStickInfo = new Vector3[20];
        InfiniteStick = new Rigidbody[5];

        // i runs from 1 to 25 and also ends up in each stick's name. For i 1 to 20 the stick goes
        // into slot i-1 at x = -1525.522 + i*150, so i=1 sits at -1375.522 and i=20 at 1474.478.
        for (int i = 1; i <= 25; i++)
        {
            if (i < 21)
            {
                // Sticks 1 to 19 use MainStick1, and stick 20, named "domino_1|20", uses
                // MainStick3; a hit on that stick ends a run.
                if (i < 20)
                {
                    NormalStick[i - 1] = Instantiate(Resources.Load<Rigidbody>("Prefab/Main/MainStick1")) as Rigidbody;
                    NormalStickInfo[i - 1] = new Vector3(-1525.522f + i * 150, -173.4599f, 807.4445f);
                    InitStick(i, NormalStick[i - 1], NormalStickInfo[i - 1]);

                }
                else if (i == 20)
                {
                    NormalStick[i - 1] = Instantiate(Resources.Load<Rigidbody>("Prefab/Main/MainStick3")) as Rigidbody;
                    NormalStickInfo[i - 1] = new Vector3(-1525.522f + i * 150, -173.4599f, 807.4445f);
                    InitStick(i, NormalStick[i - 1], NormalStickInfo[i - 1]);
                }
            }
            else
            {
                // i=21..25 gives index 0..4, placed along z at 1300.4445 + index*150 (1300.4445 up
                // to 1900.4445) with x fixed at the row's start.
                int index = i - 21;
                InfiniteStick[index] = Instantiate(Resources.Load<Rigidbody>("Prefab/Main/MainStick2")) as Rigidbody;
                InitStick(i, InfiniteStick[index], new Vector3(-1525.522f, -173.4599f, 1300.4445f + index * 150));
            }
        }
        #endregion

        // Both coroutines run alongside each other: music starts after 0.3 s and the first push
        // comes after 1.6 s.
        StartCoroutine(MusicStart());
        StartCoroutine(StartStick());

        UIEventListener.Get(AdButton).onClick = AdClick;
    }

    void AdClick(GameObject go)
    {
        MasterAudio.PlaySound("button");
        adMgr.ShowAd();
    }

    private IEnumerator MusicStart()
    {
        yield return new WaitForSeconds(0.3f);
        MasterAudio.PlaySound("hiphop");
    }

    /// <summary>
    /// Static, so it survives scene reloads; set only by didDisplayInterstitial.
    /// </summary>
    public static bool isFirstAdShowed = false;
    public GameObject AdButton;
    public UnityAdMgr adMgr;

    /// <summary>
    /// GetComponentsInChildren includes the container's own Transform, so a value of 1 means no
    /// popup is open under it.
    /// </summary>
    int prePopShowCnt()
    {
        int length = popupContainer.GetComponentsInChildren<Transform>().Length;
        Debug.Log("curPopLength:" + length);
        return length;
    }

    void Update()
    {
        //UI Nav기반 백버튼 처리
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // With a popup already open, Escape does nothing here, so a second alert is not
            // stacked on top.
            if(prePopShowCnt() >1) return;
            alert.show("ALERTTITLE", "ALERT1",
                () =>
                {
                    Application.Quit();
                }
                ,
                () =>
                {
                    alert.hide();
                });
        }
    }

    /// <summary>
    /// t grows by the fraction of time that has passed each frame; with time 2 at 60 fps it gains
    /// about 0.0083 per frame. Vector3.Lerp clamps t, so an overshoot on the last frame lands
    /// exactly on pointB.
    /// </summary>
    IEnumerator MoveFromTo(Vector3 pointA, Vector3 pointB, float time) //움직이는 함수
    {

        float t = 0f;
        while (t < 1.0)
        {
            t += Time.deltaTime / time; // t를 1까지 증가시킨다. Time.deltaTime / time도중에 넘어온 시간 나눠 애니메이션을 비율을 분배한다.
            camera.transform.localPosition = Vector3.Lerp(pointA, pointB, t);
            yield return null;

        }
    }

    /// <summary>
    /// Each frame it slerps from the camera's current rotation, not from a fixed start, toward the
    /// look direction, so the turn eases out. When t reaches 1 the camera faces the target exactly.
    /// </summary>
    IEnumerator RotationFromTo(float time,int target)//회전하는 함수
    {
        float t = 0f;
        while (t < 1.0)
        {
            t += Time.deltaTime / time;

            Vector3 targetPosition = NormalStick[target].transform.localPosition;
            // Aims 550 units above the stick's origin rather than at its base.
            targetPosition.y = targetPosition.y + 550.0f;
            Quaternion rotation = Quaternion.LookRotation(targetPosition - camera.transform.localPosition);
            camera.transform.rotation = Quaternion.Slerp(camera.transform.rotation, rotation, t);

            yield return null;

        }
    }

    void CameraSet()//카메라가 움직이게 처리
    {

        // After the fourth preset the index is 4, so it is reset to 0 and the presets cycle.
        if (cameraPositionIndex > cameraInfo.GetLength(0) - 1)
        {
            cameraPositionIndex = 0;
        }

        // Makes the tween start from wherever the camera is now, so moving to the next preset does
        // not jump first.
        cameraTwPo.SetStartToCurrentValue();
        cameraTwPo.ResetToBeginning();
        cameraTwPo.to = new Vector3(cameraInfo[cameraPositionIndex, 0], cameraInfo[cameraPositionIndex, 1], cameraInfo[cameraPositionIndex, 2]);
        cameraTwPo.Play();

        //이경우의 앵글도 다르게 지정
        int target=0;
        // Picks which normal stick to look at for each preset: slot 15 (stick "domino_1|16") for
        // preset 2, and slot 10 (stick "domino_1|11") for the others.
        switch (cameraPositionIndex)
        {
            case 0: target = 10;
                break;
            case 1: target = 10;
                break;
            case 2: target = 15;
                break;
                case 3: target = 10;
                break;
        }
        StartCoroutine(RotationFromTo(1.5f,target));
        cameraPositionIndex++;
    }

    /// <summary>
    /// Brings an angle into 0 to 360: -30 gives -30+360*1=330, 725 gives 725-360*2=5, and 360
    /// itself is returned unchanged.
    /// </summary>
    public float ClampAngle(float angle)
    {
        if (angle < 0)
            return angle + (360 * (int)((-angle / 360) + 1));
        else if (angle > 360)
            return angle - (360 * (int)(angle / 360));
        return angle;
    }

    /// <summary>
    /// Maps 0 to 360 onto -180 to 180, e.g. 270 becomes -90; 180 stays 180.
    /// </summary>
    float transAngle(float angle)
    {
        return (angle > 180) ? angle - 360 : angle;
    }

    /// <summary>
    /// Waits 1 s so the last fall can play out, starts the camera move, and then resets every
    /// normal stick.
    /// </summary>
    public IEnumerator NormalEnd()//동작이 끝났는지, 체크
    {
        yield return new WaitForSeconds(1.0f);

        int i = 0;
        CameraSet();
        foreach (Rigidbody stick in NormalStick)
        {
            stick.transform.localPosition = NormalStickInfo[i];

            MainLastStickCheck stickCheck = stick.GetComponent<MainLastStickCheck>();
            stickCheck.isStart = false;
            // Clearing isNormalEndAction lets the last stick trigger NormalEnd again on the next
            // run, and clearing isStart stops FixedUpdate's torque while the stick is put back.
            stickCheck.isNormalEndAction = false;
            stick.transform.localRotation = Quaternion.identity;

            i++;

        }
        // Waits 1.6 s, the same delay StartStick uses, before pushing the first stick again.
        yield return new WaitForSeconds(1.6f);
        NormalStick[0].GetComponent<MainLastStickCheck>().isStart =true;
    }


    /// <summary>
    /// Puts a stick under root with zero drag, no rotation, scale (36, 165, 90) and mass 0.2. The
    /// name "domino_1|i" is what MainLastStickCheck compares against to spot stick 20.
    /// </summary>
    void InitStick(int i, Rigidbody normalStick, Vector3 position)
    {
        normalStick.transform.parent = root.transform;
        normalStick.transform.localPosition = position;
        normalStick.drag = 0;
        normalStick.angularDrag = 0;
        normalStick.transform.name = string.Format("domino_1|{0}", i);
        normalStick.transform.localRotation = Quaternion.identity;

        float multi = 3.0f;
        normalStick.transform.localScale = new Vector3(12.0f * multi, 55.0f * multi, 30.0f * multi);
        normalStick.mass = 0.2f;
    }

    /// <summary>
    /// After 1.6 s it pushes the first normal stick, then switches on the five infinite sticks one
    /// per second.
    /// </summary>
    IEnumerator StartStick()
    {
        yield return new WaitForSeconds(1.6f);
        NormalStick[0].GetComponent<MainLastStickCheck>().isStart = true;//첫번째 동작
        foreach (Rigidbody stick in InfiniteStick)//일정간격으로 인피니티동작
        {
            yield return new WaitForSeconds(1.0f);
            stick.GetComponent<MainLastStickCheck>().isStart = true;
        }
    }

    /// <summary>
    /// Destroys movieObject and hides the AdMob banner before the stage select scene loads.
    /// </summary>
    public void PlayClick(GameObject obj)
    {
        MasterAudio.PlaySound("button");
        Destroy(movieObject);
        admobManager.Hide();
        LoadLevel.LoadLevel("StageSelectScene2");
    }

    void UserMapSettingClick(GameObject obj)
    {
        // The user map button is hidden in Start, so this handler is only reached if something
        // shows it again.
        admobManager.Hide();
        LoadLevel.LoadLevel("MakeMapScene");
    }

    public BMUIManager bmManager;
    public GameObject GuiRoot;
	public AdMobManager admobManager;

    //네이티브 플러그인
    public AlertMgr alert;
    public GameObject popupContainer;
    public NativePluginMgr nativeMgr;
		
    static AlertMgr.ClickDelegate gp;
    /// <summary>
    /// Plays the gift sound and passes GuiRoot to the BM manager's reward call.
    /// </summary>
    public void GetReword()
    {
        MasterAudio.PlaySound("gift");
        bmManager.RewordBM(GuiRoot);
    }
}
