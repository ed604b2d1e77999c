/*
 * Trimmed copy of the main menu controller. Awake sets the UI language from the system language
 * the same way, and Start only freezes the character in one pose of its "pull" animation. The
 * camera-preset, stick-reset and scene-loading members match the main controller's but leave out
 * all ad handling. Nothing in the shown Start or Update calls them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using ChartboostSDK;

public class MainGm1 : MonoBehaviour
{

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
    /// Four camera positions as x, y, z rows, used in order by CameraSet and wrapped after row 3.
    /// </summary>
    float[,] cameraInfo = new float[,]
    {
        {1288.388f,  696.4417f   , 69.77100f },    
        {-1248.463f,  696.4417f   , 93.02435f },    
        {1926.884f,  696.4417f   , 93.25300f },    
        {-205.1594f,  696.4417f   , -652.5984f }
    };
    

    Vector3[] NormalStickInfo;
    TweenPosition cameraTwPo;
    TweenRotation cameraTwRo;
    int cameraPositionIndex = 0;
    
    public static bool isMainStart = true;
    LanguageManager lanquageManager;

    void Awake()
    {
        //언어설정
        lanquageManager = LanguageManager.Instance;
        // When the system language is not supported, ChangeLanguage is skipped and the manager
        // keeps whatever language it already has.
        string systemLang = lanquageManager.GetSupportedSystemLanguageCode();
        Debug.Log("systemLang:" + systemLang);

        //시스템 언어가 없으면, SmartLocalization 동작안함
        if (lanquageManager.IsLanguageSupported(systemLang))
        {
            lanquageManager.ChangeLanguage(systemLang);
        }
    }
    

    /// <summary>
    /// Plays "pull" and then moves it to 0.75 s with speed 0, so the character holds that single
    /// frame instead of animating.
    /// </summary>
    void Start()
    {
        Character.animation.Play("pull");
        Character.animation["pull"].time = 0.75f;
        Character.animation["pull"].speed = 0;
    }
    
    void Update()
    {
        
    }
    
    IEnumerator MusicStart()
    {
        yield return new WaitForSeconds(0.3f);
        MasterAudio.PlaySound("hiphop");
    }

    IEnumerator MoveFromTo(Vector3 pointA, Vector3 pointB, float time) //움직이는 함수
    {

        float t = 0f;
        while (t < 1.0)
        {
            // An overshoot past 1 on the last frame is clamped by Vector3.Lerp, so the camera ends
            // exactly on pointB.
            t += Time.deltaTime / time; // t를 1까지 증가시킨다. Time.deltaTime / time도중에 넘어온 시간 나눠 애니메이션을 비율을 분배한다.
            camera.transform.localPosition = Vector3.Lerp(pointA, pointB, t);
            yield return null;

        }
    }

    /// <summary>
    /// Slerps from the camera's current rotation each frame toward a point 550 units above the
    /// chosen NormalStick slot, which gives an ease-out turn that finishes when t reaches 1.
    /// </summary>
    IEnumerator RotationFromTo(float time, int target)//회전하는 함수
    {
        float t = 0f;
        while (t < 1.0)
        {
            t += Time.deltaTime / time;

            Vector3 targetPosition = NormalStick[target].transform.localPosition;
            targetPosition.y = targetPosition.y + 550.0f;
            Quaternion rotation = Quaternion.LookRotation(targetPosition - camera.transform.localPosition);
            camera.transform.rotation = Quaternion.Slerp(camera.transform.rotation, rotation, t);

            yield return null;

        }
    }

    void CameraSet()//카메라가 움직이게 처리
    {

        // When the index reaches 4 it goes back to 0, so the four presets repeat.
        if (cameraPositionIndex > cameraInfo.GetLength(0) - 1)
        {
            cameraPositionIndex = 0;
        }

        // The tween starts from the camera's current position, so it does not jump back to an old
        // start point.
        cameraTwPo.SetStartToCurrentValue();
        cameraTwPo.ResetToBeginning();
        cameraTwPo.to = new Vector3(cameraInfo[cameraPositionIndex, 0], cameraInfo[cameraPositionIndex, 1], cameraInfo[cameraPositionIndex, 2]);
        cameraTwPo.Play();

        //이경우의 앵글도 다르게 지정
        int target = 0;
        // Preset 2 looks at slot 15 and presets 0, 1 and 3 look at slot 10.
        switch (cameraPositionIndex)
        {
            case 0:
                target = 10;
                break;
            case 1:
                target = 10;
                break;
            case 2:
                target = 15;
                break;
            case 3:
                target = 10;
                break;
        }
        StartCoroutine(RotationFromTo(1.5f, target));
        cameraPositionIndex++;
    }

    /// <summary>
    /// Brings an angle into 0 to 360: -30 becomes 330, 725 becomes 5, and 360 is kept as is.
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
    /// Turns 0 to 360 into -180 to 180, e.g. 300 becomes -60.
    /// </summary>
    float transAngle(float angle)
    {
        return (angle > 180) ? angle - 360 : angle;
    }

    /// <summary>
    /// Waits 1 s, moves the camera on, puts each normal stick back at its stored position with no
    /// rotation and clears its flags, and 1.6 s later pushes the first stick again.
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
            stickCheck.isNormalEndAction = false;
            stick.transform.localRotation = Quaternion.identity;

            i++;

        }
        yield return new WaitForSeconds(1.6f);
        NormalStick[0].GetComponent<MainLastStickCheck>().isStart = true;
    }


    /// <summary>
    /// Parents the stick to root with zero drag, mass 0.2 and scale (36, 165, 90), and names it
    /// "domino_1|i".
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
    /// Pushes the first normal stick after 1.6 s, then starts each infinite stick one second apart.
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
    /// Destroys movieObject before loading the stage select scene; unlike the main controller, it
    /// makes no AdMob call.
    /// </summary>
    public void PlayClick(GameObject obj)
    {
        MasterAudio.PlaySound("button");
        Destroy(movieObject);
        LoadLevel.LoadLevel("StageSelectScene2");
    }

    void UserMapSettingClick(GameObject obj)
    {
        LoadLevel.LoadLevel("MakeMapScene");
    }
}
