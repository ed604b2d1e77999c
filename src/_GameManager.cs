/*
 * Runs one stage of a puzzle game scene. Start wires the NGUI buttons, Update counts down the
 * stage timer and reads the Escape and arrow keys, and mission outcomes become saved stars plus a
 * result or failure popup. Hint replays load a recording for each stage through EZReplayManager
 * and turn off the touch stick while they play; the __EZR_ callbacks track the replay state and
 * give the controls back when playback stops. Restart, replay and next each spend one key through
 * useKey, which reloads the game scene or returns to stage select when no keys are left. The flags
 * isTimeStop, isResult, buttonLock and isNextClick are shared across these paths and block
 * repeated clicks or a second result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class _GameManager : MonoBehaviour
{

    public StickControl stickControl;
    public GameObject EmTransitionCloseBack;
    /// <summary>
    /// Passed to StickControl.StartFromPlayer when the player starts the chain.
    /// </summary>
    public bool isRightStart = true;
    public GameObject startBtn;
    public GameObject BackButton;
    public UILabel messageLabel;
    /// <summary>
    /// Set by StartClick so the chain starts only once. It is cleared again only when no stick
    /// could be found.
    /// </summary>
    private bool isStart;
    public GameObject StickContainer;
    /// <summary>
    /// Name of the stick used by the last successful start. StartClick uses it to find that stick
    /// again when stickControl is null.
    /// </summary>
    string inspectorObjNm;
    public Camera Camera3d;
    public Camera CameraGUI;
    RaycastHit hit;
    public GameObject groundContainer;
    public GameObject resultPopContainer;
    public GameObject failPopContainer;
    public GameObject buttonContainer;
    public GameObject gameButton;
    public GameObject settingButton;
    public LoadLevelGm LoadLevel;
    public AlertMgr alert;
    public GameObject TutorialStickPointer;
    public ManController manCtr;
    public UISlider TimeProgressBar;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject key1;
    public GameObject key2;
    public GameObject key3;
    public GameObject bg;
    public UILabel ResultTime;
    public GameObject menuButton;
    public GameObject replayButton;
    public GameObject nextButton;
    public GameObject menuFailButton;
    public GameObject replayFailButton;

    /// <summary>
    /// Full stage time. gameTime is the time left, and the progress bar shows their ratio: 100 and
    /// 25 give 0.25.
    /// </summary>
    public float gameTimeA = 100f;
    public float gameTime = 100f;

    /// <summary>
    /// Move limit shown on the result popup. Zero is shown as "∞".
    /// </summary>
    public int gameMoveA;
    public int gameMove;
    public int gameMoveMin;
    public int gameMoveCurrent;
    public UILabel moveLabel;

    /// <summary>
    /// While true, Update does not count down gameTime. Start sets it, tutorial steps, replays and
    /// results set it again, and __EZR_stop clears it when a replay ends.
    /// </summary>
    public bool isTimeStop;
    public GameObject exitLabel;
    public bool isTutorialFirst;
    /// <summary>
    /// Direction index written by TutorialControl for the step being shown.
    /// </summary>
    public int totorialControlLock;
    public GameObject tutorialLabel;
    public GameObject pointArea;
    /// <summary>
    /// Current tutorial step. Start sets it to 1 for world 1 stage 1, and PointTriggerEnter moves
    /// it forward.
    /// </summary>
    public int iMission;
    public bool totorialButtonLock;
    /// <summary>
    /// World position of the touch stick's centre, set by SetTouchStickPosition and used as the
    /// start point of the tutorial pointer's tween.
    /// </summary>
    public Vector3 touchStickPos;
    public GameObject reasonLabel;
    public TweenColor progressColor;
    /// <summary>
    /// Set by the first of Misson or the Update timeout, so a stage produces only one outcome.
    /// </summary>
    public bool isResult;
    public bool isTimeOVer;
    SmartLocalization.LanguageManager lanquageManager;

    public GameObject HelpListContainer;
    public GameObject HelpContainer;
    public GameObject movieObject;
    public Animator MoveAnimator;
    public bool isPush;
    public GameObject ctrChange;
    public TouchController touchCtr;

    public UILabel TipLabel;
    public UILabel TipLabel2;

    public GameObject SaveBtn;
    public GameObject LoadBtn;
    public GameObject RecBtn;

    public GameObject HintBtn;
    public GameObject ReStartBtn;
    public GameObject ReplayUIRoot;
    public GameObject ReplayBtnContainer;
    public GameObject ReplayPlayBtn;
    public GameObject ReplayPauseBtn;
    public GameObject ReplayStopBtn;
    public GameObject ReplayObjectContainer;
    public GameObject RecordContainer;
    public GameObject HintProgress;
    public AdMobManager admobManager;
    public GameObject StoreContainer;
    public UILabel KeyLabel;
    public KeyUseEffectMgr keyUseEffect;
    /// <summary>
    /// Shared by LoadClick and useKey so a second press is ignored while a replay loads or a scene
    /// reload is pending.
    /// </summary>
    public bool buttonLock;
    /// <summary>
    /// Updated only by the EZReplayManager callbacks below and read by ReplayPlayClick and
    /// __EZR_stop.
    /// </summary>
    ReplayStatus replayStatus = ReplayStatus.Stop;

    /// <summary>
    /// Makes sure the replay file is read from disk at most once per scene. Later hint presses
    /// replay the data already loaded.
    /// </summary>
    bool isReplayLoaded;
    /// <summary>
    /// Makes NextClick act only once. It is set after the world-lock check, so the locked-world
    /// alert can still appear again.
    /// </summary>
    bool isNextClick;

    /// <summary>
    /// Escape counts this container's active child transforms to tell whether a popup is already
    /// open.
    /// </summary>
    public GameObject popupContainer;
    /// <summary>
    /// Current replay speed flag. It is reset to normal speed each time a replay starts from
    /// LoadClick.
    /// </summary>
    private bool isReplaySpeedX2 = false;

    void Start()
    {
        // Both objects must exist in the scene, because GameObject.Find returns null otherwise and
        // the GetComponent call would then fail.
        GameObject.Find("UnityAD").GetComponent<UnityAdMgr>().sceneChanged();
        GameObject.Find("NativePlugin").GetComponent<NativePluginMgr>().sceneChanged();

        RecordContainer.SetActive(false);

        lanquageManager = SmartLocalization.LanguageManager.Instance;

        // The system language is applied only when it is supported; otherwise the current language
        // stays.
        var curLanuage = lanquageManager.GetSupportedSystemLanguageCode();
        if (lanquageManager.IsLanguageSupported(curLanuage))
        {
            lanquageManager.ChangeLanguage(curLanuage);
        }

        KeyLabel.text = DataUtil.GetKey().ToString();

        int[] stages = DataUtil.GetSelectedStage();
        // The timer stays paused from the start until a later step clears isTimeStop.
        isTimeStop = true;

        UIEventListener.Get(BackButton).onClick = BackClick;
        UIEventListener.Get(menuButton).onClick = MenuClick;
        UIEventListener.Get(replayButton).onClick = ReplayClick;
        UIEventListener.Get(nextButton).onClick = NextClick;
        UIEventListener.Get(menuFailButton).onClick = MenuClick;
        UIEventListener.Get(replayFailButton).onClick = ReplayClick;
        UIEventListener.Get(ctrChange).onClick = CtrChangeClick;
        // Index 0 of the selected stage is the world and index 1 is the stage. World 1 stage 1
        // runs the tutorial, which starts at step 1 and hides the control-swap and hint buttons.
        if (stages[0] == 1 && stages[1] == 1)
        {
            isTutorialFirst = true;
            iMission = 1;
            ctrChange.SetActive(false);
            HintBtn.SetActive(false);
        }
        // Overwrites layout box 9 with a custom top-left box. CtrChangeClick switches the stick
        // between this box and box 6.
        touchCtr.layoutBoxes[9] =
            new TouchController.LayoutBox("Top-Left-Qrtr-Custom", 0f, 0.2f, .5f, .5f, TouchController.LayoutAnchor.TopLeft);

        UIEventListener.Get(SaveBtn).onClick = SaveClick;
        UIEventListener.Get(LoadBtn).onClick = LoadClick;
        // The hint button shares LoadClick, so a hint is the key-charged replay of the stage's
        // stored recording.
        UIEventListener.Get(HintBtn).onClick = LoadClick;
        UIEventListener.Get(RecBtn).onClick = RecClick;
        UIEventListener.Get(ReStartBtn).onClick = ReStartClick;
        UIEventListener.Get(ReplayPlayBtn).onClick = ReplayPlayClick;
        UIEventListener.Get(ReplayStopBtn).onClick = ReplayStopClick;
        UIEventListener.Get(ReplayPauseBtn).onClick = ReplayPauseClick;

        SL_NGUILabel sl_nguilabel = TipLabel2.GetComponent<SL_NGUILabel>();
        // Random.Range with ints leaves out the upper bound, so the key is one of "SUB TIP1"
        // through "SUB TIP13".
        sl_nguilabel.localizedKey = "SUB TIP" + Random.Range(1, 14);
        sl_nguilabel.Notify();

    }

    public void SaveClick(GameObject go)
    {
        int[] stages = DataUtil.GetSelectedStage();
        // For world 2 stage 5 this writes "replay2_5.txt". LoadClick asks for "replay2_5", without
        // the extension.
        string filename = string.Format("replay{0}_{1}.txt", stages[0], stages[1]);
        EZReplayManager.get.saveToFile(filename);
    }

    public void ReStartClick(GameObject go)
    {
        MasterAudio.PlaySound("button");
        useKey();
    }

    public void LoadClick(GameObject go)
    {
        // Returns at once if a replay load or a key-spending reload holds the lock.
        if (buttonLock)
        {
            return;
        }
        buttonLock = true;
        MasterAudio.PlaySound("button");
        int[] stages = DataUtil.GetSelectedStage();

        // Hint price in keys for each world, indexed by world minus one: world 1 costs 10, world 2
        // costs 20 and world 3 costs 30.
        ArrayList hints = new ArrayList();
        hints.Add(10);
        hints.Add(20);
        hints.Add(30);

        int key = DataUtil.GetKey();
        Debug.Log("hint : " + DataUtil.GetHint(stages[0].ToString(), stages[1].ToString()));
        // Keys are charged only the first time a hint is opened for a stage. SaveHint records the
        // purchase, so later presses are free.
        if (!DataUtil.GetHint(stages[0].ToString(), stages[1].ToString()))
        {
            // With too few keys, the alert offers the store or a cancel, and the lock is released.
            // For example, world 2 with 15 keys fails because 20 > 15, while 25 keys would leave 5
            // and show "-20".
            if ((int)hints[stages[0] - 1] > key)
            {
                alert.show("ALERTTITLE", "ALERT3", delegate ()
                {
                    alert.hide();
                    StoreContainer.SetActive(true);
                }, delegate ()
                {
                    alert.hide();
                });
                buttonLock = false;
                return;
            }
            else
            {
                DataUtil.SetKey(key - (int)hints[stages[0] - 1]);
                KeyLabel.text = DataUtil.GetKey().ToString();
                DataUtil.SaveHint(stages[0].ToString(), stages[1].ToString(), true);
                keyUseEffect.show("-" + hints[stages[0] - 1]);
            }
        }
        Debug.Log("replay 111");
        // Before playback, the game buttons are hidden, the stick and its GUI are turned off and
        // the timer is paused. __EZR_stop undoes these steps.
        buttonContainer.SetActive(false);
        TouchStick stick = GetComponent<JoyStickController>().ctrl.GetStick(0);
        stick.Disable(true);
        stick.DisableGUI();
        isTimeStop = true;
        ReplayUIRoot.SetActive(true);

        string filename = string.Format("replay{0}_{1}", stages[0], stages[1]);
        Debug.Log("replay 222");
        if (!isReplayLoaded)
        {
            Debug.Log("replay 333");
            isReplayLoaded = true;
            EZReplayManager.get.loadFromFile(filename, HintProgress);
            EZReplayManager.get.loadCallback = delegate ()
            {
                buttonLock = false;
                UIButton btn = ReplayPlayBtn.GetComponent<UIButton>();
                btn.normalSprite = "play2";
                isReplaySpeedX2 = false;
                EZReplayManager.get.play(0, true);
                Debug.Log("replay 444");
                ReplayBtnContainer.SetActive(true);
            };
        }
        else
        {
            // The data is already loaded, so playback restarts at once at normal speed and the
            // lock is released here.
            UIButton btn = ReplayPlayBtn.GetComponent<UIButton>();
            btn.normalSprite = "play2";
            isReplaySpeedX2 = false;
            EZReplayManager.get.play(0, true);
            Debug.Log("replay 444");
            ReplayBtnContainer.SetActive(true);
            buttonLock = false;
        }
    }

    public void ReplayPauseClick(GameObject go)
    {
        EZReplayManager.get.pause();
    }

    public void ReplayPlayClick(GameObject go)
    {
        // While playing, each press switches between the two speeds. Argument 0 goes with the
        // normal-speed flag and argument 1 with the X2 flag, and the sprite swaps to match. While
        // paused, a press resumes at the stored speed. In any other state it does nothing.
        if(replayStatus == ReplayStatus.Play)
        {
            UIButton btn = go.GetComponent<UIButton>();
            if (isReplaySpeedX2)
            {
                btn.normalSprite = "play2";
                isReplaySpeedX2 = false;
                EZReplayManager.get.play(0, true);
            }
            else
            {
                btn.normalSprite = "play";
                isReplaySpeedX2 = true;
                EZReplayManager.get.play(1, true);
            }
        }
        else if(replayStatus == ReplayStatus.Pause)
        {
            if (isReplaySpeedX2)
            {
                EZReplayManager.get.play(1, true);
            }
            else
            {
                EZReplayManager.get.play(0, true);
            }
        }
    }

    public void ReplayStopClick(GameObject go)
    {
        EZReplayManager.get.stop();
    }

    // EZ record callbacks
    void __EZR_record()
    {
        Debug.Log("__EZR_record");
    }

    void __EZR_play()
    {
        replayStatus = ReplayStatus.Play;
        Debug.Log("__EZR_play");
    }

    void __EZR_pause()
    {
        replayStatus = ReplayStatus.Pause;
        Debug.Log("__EZR_pause");
    }

    void __EZR_stop()
    {
        // Controls and the timer come back only when playback or pause was active. A stop in any
        // other state changes nothing but the state.
        if (replayStatus == ReplayStatus.Play || replayStatus == ReplayStatus.Pause)
        {
            TouchStick stick = GetComponent<JoyStickController>().ctrl.GetStick(0);
            stick.Enable(true);
            stick.EnableGUI();
            buttonContainer.SetActive(true);
            isTimeStop = false;
            ReplayUIRoot.SetActive(false);
            ReplayBtnContainer.SetActive(false);
        }
        replayStatus = ReplayStatus.Stop;
        Debug.Log("__EZR_stop");
    }

    void __EZR_replay_ready()
    {
        Debug.Log("__EZR_replay_ready");
    }

    void __EZR_replay_prepare()
    {
        replayStatus = ReplayStatus.Preper;
        Debug.Log("__EZR_replay_prepare");
    }

    void __EZR_live_ready()
    {
        Debug.Log("__EZR_live_ready");
    }

    void __EZR_live_prepare()
    {
        Debug.Log("__EZR_live_prepare");
    }
    public void RecClick(GameObject go)
    {
        EZReplayManager.get.record();
    }

    public void CtrChangeClick(GameObject obj)
    {
        TouchStick stick = touchCtr.GetStick(0);
        // Any layout id other than 6, including 9, switches the stick to 6. Setting
        // codeCustomLayout and the dirty flag makes TouchController apply the new box.
        if (stick.layoutBoxId == 6)
        {
            stick.layoutBoxId = 9;
        }
        else
        {
            stick.layoutBoxId = 6;
        }

        stick.codeCustomLayout = true;
        touchCtr.SetLayoutDirtyFlag();
    }

    public void SetTouchStickPosition()
    {
        TouchStick stick = GetComponent<JoyStickController>().ctrl.GetStick(0);
        Rect stickRect = stick.GetBaseDisplayRect(true);
        // The stick rect's y is flipped with Screen.height to turn it into the camera's screen
        // coordinates before converting it to a world point.
        touchStickPos = CameraGUI.ScreenToWorldPoint(new Vector3(stickRect.center.x, Screen.height - stickRect.center.y, 0));
        gameButton.transform.position = new Vector3(-touchStickPos.x, touchStickPos.y, 0);
        // After the mirrored world placement, the local x is replaced by the settings button's x.
        // Only the y is kept, moved 50 units lower.
        Vector3 sPos = gameButton.transform.localPosition;
        sPos.x = settingButton.transform.localPosition.x;
        sPos.y = sPos.y - 50;
        sPos.z = 0;
        gameButton.transform.localPosition = sPos;
    }

    /// <summary>
    /// The whole setup runs before the single yield, so it is done by the time StartCoroutine
    /// returns. Button mode pulses the pointer over the game button. Stick mode moves it 70 units
    /// from the stick centre: 0 is right, 1 is left, 2 is up and 3 is down, with the arrow turned
    /// to match. Any other direction gives a tween whose start and end are the same.
    /// </summary>
    public IEnumerator TutorialControl(int direction, bool isButtonMode)
    {
        TutorialStickPointer.SetActive(true);
        totorialControlLock = direction;
        if (isButtonMode)
        {
            TutorialStickPointer.GetComponent<TweenPosition>().enabled = false;
            TutorialStickPointer.GetComponent<TweenScale>().enabled = true;
            TutorialStickPointer.transform.Find("arrow").gameObject.SetActive(false);
            TutorialStickPointer.transform.localPosition = gameButton.transform.localPosition;
        }
        else
        {
            TutorialStickPointer.transform.position = new Vector3(touchStickPos.x, touchStickPos.y, 0f);
            TutorialStickPointer.GetComponent<TweenScale>().enabled = false;
            TutorialStickPointer.GetComponent<TweenPosition>().enabled = true;
            TweenPosition tweenPosition = TutorialStickPointer.GetComponent<TweenPosition>();
            Vector3 pos1 = TutorialStickPointer.transform.localPosition;
            tweenPosition.from = pos1;
            TutorialStickPointer.transform.Find("arrow").gameObject.SetActive(true);
            if (direction == 1)
            {
                pos1.x -= 70f;
                TutorialStickPointer.transform.Find("arrow").transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, -180f));
            }
            else if (direction == 0)
            {
                pos1.x += 70f;
                TutorialStickPointer.transform.Find("arrow").transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 0f));
            }
            else if (direction == 2)
            {
                pos1.y += 70f;
                TutorialStickPointer.transform.Find("arrow").transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 90f));
            }
            else if (direction == 3)
            {
                pos1.y -= 70f;
                TutorialStickPointer.transform.Find("arrow").transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, -90f));
            }
            tweenPosition.to = pos1;
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();
        }
        yield return null;
    }

    public void PointTriggerEnter(Collider coll)
    {
        // Each point area reached stops the character and opens the next step: 1 goes to 3, 3 to
        // 4, 4 to 5, 6 to 7, 9 to 10 and 12 to 13. Steps 5 and 7 use direction 99 with button
        // mode. Any other step value is ignored.
        if (iMission == 1)
        {
            manCtr.NormalAction();
            iMission = 3;
            TutorialMission(3, 2, new Vector3(214, 150, -100), true);
        }
        else if (iMission == 3)
        {
            iMission = 4;
            manCtr.NormalAction();
            TutorialMission(iMission, 1, new Vector3(-415, 148, -100), true);
        }
        else if (iMission == 4)
        {
            iMission = 5;
            manCtr.NormalAction();
            TutorialMission(iMission, 99, new Vector3(-163, 148, -100), false, true);
        }
        else if (iMission == 6)
        {
            iMission = 7;
            manCtr.NormalAction();
            TutorialMission(iMission, 99, new Vector3(-163, 148, -100), false, true);
        }
        else if (iMission == 9)
        {
            iMission = 10;
            manCtr.NormalAction();
            TutorialMission(iMission, 2, new Vector3(-163, 148, -100), false);
        }
        else if (iMission == 12)
        {
            iMission = 13;
            manCtr.NormalAction();
            TutorialMission(iMission, 2, new Vector3(-214, 148, -100), false);
        }
    }

    /// <summary>
    /// Pauses the timer, moves the point area and shows it only if isPointArea is set, starts the
    /// pointer animation and sets the mission label. totorialButtonLock follows button mode.
    /// </summary>
    public void TutorialMission(int iMissonText, int controlDirection, Vector3 pointLocalPostion, bool isPointArea, bool isButtonMode = false)
    {
        Debug.Log("mission:" + iMission);
        tutorialLabel.SetActive(true);
        isTimeStop = true;
        totorialButtonLock = isButtonMode;
        MasterAudio.PlaySound("star");
        pointArea.transform.localPosition = pointLocalPostion;
        pointArea.SetActive(isPointArea);
        StartCoroutine(TutorialControl(controlDirection, isButtonMode));

        // This checks the field iMission, not iMissonText. At step 12 the label is cleared and the
        // text shows after a 3 second delay.
        if (iMission == 12)
        {
            SL_NGUILabel sl_nguilabel = tutorialLabel.GetComponent<SL_NGUILabel>();
            sl_nguilabel.localizedKey = string.Empty;
            sl_nguilabel.Notify();
            StartCoroutine(DealyTextMission(iMissonText));
        }
        else
        {
            SL_NGUILabel sl_nguilabel = tutorialLabel.GetComponent<SL_NGUILabel>();
            sl_nguilabel.localizedKey = "MISSION" + iMissonText;
            sl_nguilabel.Notify();
        }

        // Runs after TutorialControl has already turned the pointer on, so mission text 14 ends
        // with the pointer hidden.
        if (iMissonText == 14)
        {
            TutorialStickPointer.SetActive(false);
        }
    }

    public IEnumerator DealyTextMission(int iMissonText)
    {
        yield return new WaitForSeconds(3f);
        SL_NGUILabel sl_nguilabel = tutorialLabel.GetComponent<SL_NGUILabel>();
        sl_nguilabel.localizedKey = "MISSION" + iMissonText;
        sl_nguilabel.Notify();
    }

    public void DominoOnTriggerEnter(Collider coll, GameObject obj)
    {
        // Remembers the last stick touched. StartClick starts the chain from it.
        stickControl = obj.GetComponent<StickControl>();
    }

    public void MenuClick(GameObject obj)
    {
        MasterAudio.PlaySound("button");
        SceneLoad("StageSelectScene2");
    }

    public void ReplayClick(GameObject obj)
    {
        MasterAudio.PlaySound("button");
        useKey();
    }
    
    void useKey()
    {
        // With no keys, the player goes back to stage select. Otherwise one key is spent (3
        // becomes 2), "-1" is shown and game2 reloads after 1.5 seconds. The lock is not released
        // here, so it blocks presses until the scene changes.
        if (buttonLock)
        {
            return;
        }
        buttonLock = true;
        if (DataUtil.GetKey()<=0)
        {
            SceneLoad("StageSelectScene2");
        }
        else
        {
            Debug.Log("getkey:" + DataUtil.GetKey());
            DataUtil.SetKey(DataUtil.GetKey() - 1);
            keyUseEffect.show("-1");
            StartCoroutine(startReLoad());
        }
    }

    IEnumerator startReLoad()
    {
        yield return new WaitForSeconds(1.5f);
        SceneLoad("game2");
    }

    void SceneLoad(string sceneNm)
    {
        // Hides the ad and destroys the movie object before the new scene loads.
        admobManager.Hide();
        Destroy(movieObject);
        LoadLevel.LoadLevel(sceneNm);
    }

    public void NextClick(GameObject obj)
    {
        MasterAudio.PlaySound("button");
        int[] stages = DataUtil.GetSelectedStage();

        // The stars of the worlds up to this one, as the world record's "Next World" label counts
        // them. The world-open check below uses that sum.
        int totalStar = 0;
        for (int i= stages[0]; i>=1; i--)
        {
            totalStar += DataUtil.GetStarInword(i);
        }

        // The nested if applies only to the last stage of a world. For example, if world 1's
        // threshold were 30 and the total stars were 20, the result popup closes, the alert
        // appears and the player returns to stage select.
        if(stages[1]==DataUtil.StageCnt)
        if(totalStar < Constants.WorldOpenStarCount[stages[0] - 1])
        {
            resultPopContainer.SetActive(false);
            alert.show("ALERTTITLE", "ALERT4", () => {
                SceneLoad("StageSelectScene2");
            });
            return;
        }

        if (isNextClick)
        {
            return;
        }
        isNextClick = true;

        // The next selection is saved before useKey. The reloaded game2 scene reads it, and if
        // there are no keys the selection still stays moved forward.
        if (stages[1]==DataUtil.StageCnt)
        {
            DataUtil.SaveSelectedStage(stages[0] + 1, 1);
            useKey();
        }
        else
        {
            DataUtil.SaveSelectedStage(stages[0], stages[1] + 1);
            useKey();
        }
    }

    public void ButtonClick()
    {
    }

    public void StartClick(GameObject go = null)
    {
        // Stays set after a successful start, so later calls do nothing.
        if (isStart)
        {
            return;
        }
        isStart = true;

        // When no stick has been touched, the name cached from an earlier start is used to find it
        // again. If none was cached, the start is dropped, and a later start may run.
        if (stickControl == null)
        {
            if(inspectorObjNm !=null)
            {
                stickControl = GameObject.Find(inspectorObjNm).GetComponent<StickControl>(); 
            }
            else
            {
                isStart = false;
                return;
            }
        }
        else
        {
            inspectorObjNm = stickControl.name;
        }
        stickControl.StartFromPlayer(isRightStart);
    }

    void KeyboardInput()
    {
        // Ignored while controls are blocked (ResultPop sets Global.isContorlBlock) or when there
        // is no character.
        if (Global.isContorlBlock || manCtr == null)
        {
            return;
        }
        // Held arrow keys call the move methods every frame. Releasing left or right returns the
        // character to its normal action.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            manCtr.LeftMove();
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            manCtr.RightMove();
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            manCtr.UpMove();
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            manCtr.DownMove();
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            manCtr.NormalAction();
        }

        if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.UpArrow))
        {
            manCtr.isLadderDownFirst = false;
        }

        // The float mode is compared with Approximately. In this mode, releasing up or down also
        // returns the character to its normal action.
        if (Mathf.Approximately(manCtr.mode, -110f))
        {
            if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.UpArrow))
            {
                manCtr.NormalAction();
            }
        }
        // A held Space presses the game button once per frame.
        if (Input.GetKey(KeyCode.Space))
        {
            manCtr.GameButtonClick(null);
        }
    }

    #region Update

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // The results include the container itself, so a count above 1 means a popup is
            // already active and Escape is ignored. Otherwise the alert offers to continue (close
            // the alert) or go back to the menu.
            int curPopLength = popupContainer.GetComponentsInChildren<Transform>().Length;
            Debug.Log("curPopLengthL:" + curPopLength);
            if (curPopLength > 1)
            {
                return;
            }
            alert.show("ALERTTITLE", "ALERT5", () =>
            {
                alert.hide();
            }, () =>
            {
                SceneLoad("StageSelectScene2");
            }, "CONTINUE", "MENU");
        }

            KeyboardInput();
        // The timer counts down only while positive and not paused. For example, 100 total and 20
        // left put the bar at 0.2.
        if (gameTime > 0 && !isTimeStop)
        {
            gameTime -= Time.deltaTime;
            TimeProgressBar.value = gameTime / gameTimeA;
        }

        // Below a quarter of the time, the bar's colour tween is turned on.
        if (TimeProgressBar.value < 0.25f)
        {
            progressColor.enabled = true;
        }
        else if (TimeProgressBar.value < 0.15f)
        {
            progressColor.from = new Color32(246, 241, 31,255);
            progressColor.to = new Color32(246, 45, 31, 255);
            progressColor.enabled = true;
            progressColor.ResetToBeginning();
            progressColor.PlayForward();
        }
        // gameTime can pass below zero. The first frame after that marks the result and reports a
        // failed mission; isTimeOVer stops it from happening again, and ResultPop uses it to show
        // the timeout reason.
        if (gameTime <= 0)
        {
            if (!isTimeOVer)
            {
                isResult = true;
                manCtr.MissionCharactor(false);
            }
            isTimeOVer = true;
        }
    }
    #endregion
    void BackClick(GameObject obj)
    {
        MasterAudio.PlaySound("button");
        SceneLoad("StageSelectScene2");
    }

    public void SetMessage(string msg)
    {
        StartCoroutine(SetMessageCoroutine(msg));
    }

    IEnumerator SetMessageCoroutine(string msg)
    {
        // Slides the label in, waits 2 seconds, then plays the same tween backwards to slide it
        // out.
        if (messageLabel != null)
        {
            messageLabel.text = msg;

            TweenPosition tw = messageLabel.transform.GetComponent<TweenPosition>();
            tw.enabled = true;
            tw.ResetToBeginning();
            tw.PlayForward();

            yield return new WaitForSeconds(2);

            tw.enabled = true;
            tw.ResetToBeginning();
            tw.PlayReverse();
        }
        else
        { yield return 0; }

    }

    public bool SuccessCheck()
    {
        // True only if every active StickControl under the container has started. With no sticks
        // it returns true.
        StickControl[] sticks = StickContainer.GetComponentsInChildren<StickControl>();

        foreach (StickControl s in sticks)
        {
            if (!s.isStarted)
            {
                return false;
            }
        }

        return true;
    }

    public void Misson(bool isSucess)
    {
        // Only the first outcome counts. In move mode the failure popup with reason FAIL8 is shown
        // even when isSucess is true.
        if (isResult)
        {
            return;
        }
        isResult = true;
        isTimeStop = true;

        if (manCtr.isMoveMode)
        {
            failPopContainer.SetActive(true);
            SL_NGUILabel sl_nguilabel = reasonLabel.GetComponent<SL_NGUILabel>();
            sl_nguilabel.localizedKey = "FAIL8";
            sl_nguilabel.Notify();
            manCtr.MissionCharactor(false);
        }
        else
        {
            manCtr.MissionCharactor(isSucess);
        }
    }

    public void GroundDectedCtr(GroundDetect[] detects)
    {
        StartCoroutine(GroundDectedCtrIE(detects));
    }

    /// <summary>
    /// Waits 0.2 seconds, then resets each detector. The log reads the parent's name, so each
    /// detector needs a parent.
    /// </summary>
    IEnumerator GroundDectedCtrIE(GroundDetect[] detects)
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < detects.Length; i++)
        {
            GroundDetect detect = detects[i];
            detect.Reset();
            Debug.Log("GroundDectedCtrIE:" + detect.gameObject.transform.parent.name);
        }
    }

    void HelpClose()
    {
        if (HelpListContainer.activeSelf)
        {
            HelpListContainer.SetActive(false);
        }
        if (HelpContainer.activeSelf)
        {
            HelpContainer.SetActive(false);
        }
    }

    public void ResultPop(bool successResult)
    {
        // Shows the ad, stops the sound, closes help, pauses the timer, hides the stick and blocks
        // keyboard control.
        admobManager.Show();
        manCtr.AllStopSound();
        TipLabel.gameObject.SetActive(false);
        HelpClose();
        isTimeStop = true;
        GetComponent<JoyStickController>().ctrl.gameObject.SetActive(false);
        Global.isContorlBlock = true;
        if (successResult)
        {
            int[] stageData = DataUtil.GetSelectedStage();

            // One star for clearing, plus one each for star3 and star2 having their Animation
            // enabled. The best score is kept: earning 2 with 3 already saved stores 3.
            int star = 1;

            if (star3.GetComponent<Animation>().enabled)
            {
                star++;
            }
            if (star2.GetComponent<Animation>().enabled)
            {
                star++;
            }

            int curTopStarCount = DataUtil.GetStar(stageData[0], stageData[1]);

            if (star < curTopStarCount)
            {
                star = curTopStarCount;
            }

            DataUtil.SaveGameData(stageData[0], stageData[1], star);

            int totalStar = 0;
            for (int i = stageData[0]; i >= 1; i--)
            {
                totalStar += DataUtil.GetStarInword(i);
            }

            // The next world opens only when the current world is the furthest one opened, the
            // total stars meet its threshold and its last stage has a star.
            bool isLastOpen = DataUtil.GetStar(stageData[0], DataUtil.StageCnt) > 0;

            if (DataUtil.GetOpenedWorld()== stageData[0] && totalStar >= Constants.WorldOpenStarCount[stageData[0] - 1] && isLastOpen)
            {
                // Within LimitWorld the next world is opened and recorded first. The result popup
                // waits for the alert, and the return skips hiding buttonContainer.
                if (stageData[0] <= Constants.LimitWorld)
                {
                    DataUtil.SetOpenWorldPopShowed(stageData[0]);
                    DataUtil.SaveOpenWorld(stageData[0] + 1);
                    alert.show("ALERTTITLE", "ALERT6", () =>
                    {
                        alert.hide();
                        OpenSuccessPop(stageData[0], stageData[1]);
                    });
                    return;
                }
                else
                {
                    OpenSuccessPop(stageData[0], stageData[1]);
                }
            }
            else
            {
                OpenSuccessPop(stageData[0], stageData[1]);
            }

        }
        else
        {

            // A timeout sets the FAIL2 reason. The failure popup is shown either way.
            if (isTimeOVer)
            {
                failPopContainer.SetActive(true);
                SL_NGUILabel sl_nguilabel = reasonLabel.GetComponent<SL_NGUILabel>();
                sl_nguilabel.localizedKey = "FAIL2";
                sl_nguilabel.Notify();
            }
            failPopContainer.SetActive(true);
        }
        buttonContainer.SetActive(false);
    }

    void OpenSuccessPop(int world, int stage)
    {
        string gameMoveAText = string.Empty;
        if (gameMoveA == 0)
        {
            gameMoveAText = "∞";
        }
        else
        {
            gameMoveAText = gameMoveA.ToString();
        }

        // Elapsed time is full time minus time left, so 100 and 62.5 print "37.50s". The move line
        // reads like "12 / ∞" when there is no limit.
        ResultTime.text = string.Format("{0} World's Stage {1}\n\nTime : {2:0.00}s\nMove : {3} / {4}", RecordUI.WorldTextInfo[world-1], stage, gameTimeA - gameTime, gameMoveCurrent, gameMoveAText);
        resultPopContainer.SetActive(true);
    }

    public void BoomEffect(Transform tf)
    {
        // The effect is placed under StickContainer, 24.5 units below the given transform. It is
        // destroyed after 2.5 seconds, and the stage then fails.
        GameObject boomRoot = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Effect/boomRoot"));
        boomRoot.transform.parent = StickContainer.transform;
        Vector3 bomlocalPosition = tf.localPosition;
        bomlocalPosition.y = bomlocalPosition.y - 24.5f;
        boomRoot.transform.localPosition = bomlocalPosition;
        boomRoot.transform.localRotation = Quaternion.identity;
        boomRoot.transform.localScale = new Vector3(1f, 1f, 1f);
        StartCoroutine(DelayDestroy(2.5f, boomRoot));
    }

    IEnumerator DelayDestroy(float time, GameObject go)
    {
        yield return new WaitForSeconds(2.5f);
        Destroy(go);
        Misson(false);
    }

    /// <summary>
    /// The replay state starts as Stop. Preper is set by __EZR_replay_prepare, Play and Pause by
    /// their callbacks, and Stop by __EZR_stop.
    /// </summary>
    enum ReplayStatus
    {
        Preper,
        Play,
        Stop,
        Pause,
    }
}
