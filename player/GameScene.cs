// game2: a level. MakeMapGm builds the level's pieces from the prefabs below; the scene holds the
// character, the containers, the cameras and the level's GUI.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static partial class SceneBook
    {
        /// <summary>
        /// Each assignment fills a field that _GameManager or another script reads, and several
        /// objects are shared between scripts through chained assignments; object names also matter
        /// because later lines find children by name.
        /// </summary>
        static void Game2()
        {
            GameObject gmObject = Go("_GM");
            _GameManager gm = Add<_GameManager>(gmObject);
            // JoyStickController.Start lays the controller out before MakeMapGm.Start places the game button from it
            JoyStickController joy = Add<JoyStickController>(gmObject);
            MakeMapGm map = Add<MakeMapGm>(gmObject);
            CameraZoom zoom = Add<CameraZoom>(gmObject);
            // One MasterAudio group bus per name, in the order given.
            Audio("effect", "domino", "move", "dance", "alarm", "music", "danceeffect");
            gm.LoadLevel = LoadLevel();
            gm.admobManager = Add<AdMobManager>(Go("AdMob"));
            gm.movieObject = Go("Movie");
            gm.StickContainer = Go("StickContainer");
            gm.groundContainer = Go("GroundContainer");
            Go("CloneContainer");

            GameObject cam = Go("Camera3d");
            // The camera has no parent, so these local values are also its world position.
            Place(cam, 200, 150, -700);
            gm.Camera3d = Add<Camera>(cam);
            Add<CameraShake>(cam);
            zoom.zoomCamera = gm.Camera3d;
            gm.CameraGUI = Add<Camera>(Go("CameraGUI"));
            // The chained assignment gives _GameManager and JoyStickController the same
            // TouchController.
            gm.touchCtr = joy.ctrl = Add<TouchController>(Go("TouchController"));

            GameObject man = Go("Character");
            man.tag = "Player";
            CharacterController controller = Add<CharacterController>(man);
            // With centre y 4.08 and height 8.18 the capsule runs from y -0.01 to 8.17, so its
            // base sits at the character's origin.
            controller.height = 8.18f;
            controller.center = new Vector3(0, 4.08f, 0);
            controller.radius = 3;
            Add<Animation>(man);
            Tween<TweenPosition>(man);
            ManController manCtr = Add<ManController>(man);
            manCtr.GM = gmObject;
            manCtr.moveSpeed = 60;
            manCtr.gravity = 1000;
            // MakeMapGm and CameraZoom both refer to this same character.
            map.charactor = manCtr;
            zoom.zoomObject = man;
            EZReplayManager replay = Add<EZReplayManager>(Go("EZReplay"));
            // Replays record the character, the stick container and the ground container;
            // callbacks go to the _GM object, where _GameManager sits.
            replay.recordRoots = new[] { man, gm.StickContainer, gm.groundContainer };
            // The same ReplayObjects object serves as the replay container for both
            // EZReplayManager and _GameManager.
            replay.replayContainer = gm.ReplayObjectContainer = Go("ReplayObjects");
            replay.sendCallbacks.Add(gmObject);

            GameObject gui = Go("GUI Root");
            GameObject buttons = Go("ButtonContainer", gui);
            gm.buttonContainer = buttons;
            // This key sprite is later passed to Popups, which makes it the store button and adds
            // its UIButton.
            GameObject key = Sprite(buttons, "key", "key").gameObject;
            gm.KeyLabel = Label(key, "keyLabel");
            gm.BackButton = Button(buttons, "Back");
            gm.HintBtn = Button(buttons, "Hint");
            gm.ReStartBtn = Button(buttons, "ReStart");
            gm.ctrChange = Button(buttons, "CtrChange");
            // GameButton sits directly under GUI Root, outside ButtonContainer, and is shared by
            // _GameManager and ManController.
            gm.gameButton = manCtr.GameButton = Button(gui, "GameButton");
            gm.TimeProgressBar = Add<UISlider>(Go("TimeBar", gui));
            gm.progressColor = Tween<TweenColor>(gm.TimeProgressBar.gameObject);
            gm.moveLabel = Label(gui, "MoveLabel");
            gm.MoveAnimator = Add<Animator>(gm.moveLabel.gameObject);
            gm.messageLabel = Label(gui, "MessageLabel");
            Tween<TweenPosition>(gm.messageLabel.gameObject);
            gm.exitLabel = Label(gui, "ExitLabel", "EXIT").gameObject;
            gm.exitLabel.SetActive(false);
            // Localized puts SL_NGUILabel on the object that Label created, so GetComponent
            // returns that same UILabel.
            gm.TipLabel = Localized(gui, "TipLabel").GetComponent<UILabel>();
            gm.TipLabel.gameObject.SetActive(false);
            gm.TipLabel2 = Localized(gui, "TipLabel2").GetComponent<UILabel>();
            gm.tutorialLabel = Localized(gui, "TutorialLabel").gameObject;
            gm.tutorialLabel.SetActive(false);
            gm.TutorialStickPointer = Go("TutorialStickPointer", gui, false);
            Tween<TweenPosition>(gm.TutorialStickPointer);
            Tween<TweenScale>(gm.TutorialStickPointer);
            Sprite(gm.TutorialStickPointer, "arrow", "arrow");
            gm.keyUseEffect = KeyEffect(gui);

            gm.RecordContainer = Go("RecordContainer", gui);
            gm.SaveBtn = Button(gm.RecordContainer, "Save");
            gm.LoadBtn = Button(gm.RecordContainer, "Load");
            gm.RecBtn = Button(gm.RecordContainer, "Rec");
            // Both ReplayUI and its button container start inactive, so the buttons show only once
            // both are switched on.
            gm.ReplayUIRoot = Go("ReplayUI", gui, false);
            gm.ReplayBtnContainer = Go("ReplayButtons", gm.ReplayUIRoot, false);
            gm.ReplayPlayBtn = Button(gm.ReplayBtnContainer, "Play");
            gm.ReplayPauseBtn = Button(gm.ReplayBtnContainer, "Pause");
            gm.ReplayStopBtn = Button(gm.ReplayBtnContainer, "Stop");
            gm.HintProgress = Label(gm.ReplayUIRoot, "HintProgress").gameObject;

            gm.popupContainer = Go("PopupContainer", gui);
            // Both result popups start hidden under PopupContainer.
            GameObject result = gm.resultPopContainer = Go("ResultPop", gm.popupContainer, false);
            gm.bg = Sprite(result, "bg", "bg").gameObject;
            gm.ResultTime = Label(result, "ResultTime");
            gm.star1 = Star(result, "star1");
            gm.star2 = Star(result, "star2");
            gm.star3 = Star(result, "star3");
            gm.key1 = Sprite(result, "key1", "key").gameObject;
            gm.key2 = Sprite(result, "key2", "key").gameObject;
            gm.key3 = Sprite(result, "key3", "key").gameObject;
            gm.menuButton = Button(result, "Menu");
            gm.replayButton = Button(result, "Replay");
            gm.nextButton = Button(result, "Next");
            GameObject fail = gm.failPopContainer = Go("FailPop", gm.popupContainer, false);
            gm.reasonLabel = Localized(fail, "Reason").gameObject;
            gm.menuFailButton = Button(fail, "Menu");
            gm.replayFailButton = Button(fail, "Replay");
            // Popups must run before the lookups below: it creates Setting/SettingButton under GUI
            // Root and HelpContainer, NewBlockContainer and Store Container under PopupContainer.
            // GameObject.Find needs Setting and its button active, which they are, and
            // Transform.Find also finds the inactive popups.
            Popups(gui, gm.popupContainer, key);
            gm.settingButton = GameObject.Find("GUI Root/Setting/SettingButton");
            gm.HelpListContainer = gm.popupContainer.transform.Find("HelpContainer").gameObject;
            gm.HelpContainer = gm.popupContainer.transform.Find("NewBlockContainer").gameObject;
            gm.StoreContainer = gm.popupContainer.transform.Find("Store Container").gameObject;
            // Here the alert container is created active.
            gm.alert = Alert(gm.popupContainer, true);
            // The tutorial's points are given in this frame: over the walk lane, rows squeezed so that
            // the two floors of world 1 stage 1 meet the points' heights.
            GameObject tutorialArea = Go("TutorialArea");
            // With the root's y scale of 0.5217, a tutorial point at local y 100 lands at world y
            // 50.7 + 52.17 = 102.87.
            Place(tutorialArea, 38, 50.7f, 50, 1, 0.5217f, 1);
            gm.pointArea = Go("PointArea", tutorialArea, false);
            // Under the squeezed parent the 60-unit height of the trigger becomes about 31.3 world
            // units.
            gm.pointArea.transform.localScale = new Vector3(10, 60, 20);
            Add<Collider>(gm.pointArea).isTrigger = true;
            Add<PointAreaDetect>(gm.pointArea).gameManager = gm;
        }

        static GameObject Star(GameObject parent, string name)
        {
            // Each star shows the sprite "star100" and carries an Animation to play.
            GameObject star = Sprite(parent, name, "star100").gameObject;
            Add<Animation>(star);
            return star;
        }

        // A domino: a body tagged Domino with its detector in front (the domino lane side).
        static GameObject NormalStick()
        {
            GameObject stick = StickBody("NormalStick", "Domino", StickControl.StickType.normal);
            // Freezing position z keeps the domino on its lane; it can still rotate as it falls.
            stick.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
            Tween<TweenPosition>(stick);
            Tween<TweenRotation>(stick);
            GameObject detect = Go("DominoDetect", stick);
            // Child offsets are scaled by the stick's 12×55×30 size, so the detector sits 15 units
            // toward -z and spans 48 units in x.
            Place(detect, 0, 0, -0.5f, 4, 1, 1);
            Add<Collider>(detect).isTrigger = true;
            Add<DominoDetect>(detect);
            return stick;
        }

        // A wall post that turns a running stick round.
        static GameObject FixStick()
        {
            GameObject stick = StickBody("FixStick", "FixStick", StickControl.StickType.none);
            // Kinematic, so physics never moves the post.
            stick.rigidbody.isKinematic = true;
            return stick;
        }

        static GameObject StickBody(string name, string tag, StickControl.StickType type)
        {
            GameObject stick = Go(name);
            stick.tag = tag;
            // Both stick kinds share this 12×55×30 size, a Rigidbody and a Collider; only the tag
            // and StickType differ.
            stick.transform.localScale = new Vector3(12, 55, 30);
            Add<Rigidbody>(stick);
            Add<Collider>(stick);
            Add<StickControl>(stick).stickType = type;
            return stick;
        }

        // A ground tile with the detector the character and dominoes stand in.
        static GameObject Ground()
        {
            GameObject ground = Go("ground");
            ground.tag = "Ground";
            // The detector's local offset (0, 1, -0.15) becomes (0, 10, -22.5) in world units, and
            // its scale makes it 56.7 wide and 195 deep.
            ground.transform.localScale = new Vector3(63, 10, 150);
            Add<Rigidbody>(ground).isKinematic = true;
            Add<Collider>(ground);
            GameObject detect = Go("GroundDetect", ground);
            Place(detect, 0, 1, -0.15f, 0.9f, 1, 1.3f);
            Add<Collider>(detect).isTrigger = true;
            Add<GroundDetect>(detect).ground = ground;
            return ground;
        }

        static GameObject Ladder()
        {
            GameObject ladder = Go("ladder");
            // The ladder is a trigger only, with no Rigidbody.
            ladder.transform.localScale = new Vector3(20, 140, 70);
            Add<Collider>(ladder).isTrigger = true;
            Add<LadderDetect>(ladder);
            return ladder;
        }

        // A door with its detector over the walk lane in front of it.
        static GameObject Door()
        {
            GameObject door = Go("door");
            InDoorControl control = Add<InDoorControl>(door);
            control.door1 = Go("door1", door);
            GameObject detect = Go("InDoorDetect", door);
            // The door itself is not scaled, so the detector's values are world units: 125 toward
            // -z and 70 wide.
            Place(detect, 0, 10, -125, 70, 20, 20);
            Add<Collider>(detect).isTrigger = true;
            Add<InDoorDetect>(detect);
            return door;
        }
    }
}
