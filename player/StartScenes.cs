// The first scenes: the splash, the title (MainGm) and the second title screen (MainGm1).
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static partial class SceneBook
    {
        /// <summary>
        /// Builds the splash scene: the _SPlash object with its NativePluginMgr, the Unity Ads
        /// manager, and a GUI root holding the logo label and a popup container.
        /// </summary>
        static void Splash()
        {
            _SPlash splash = Add<_SPlash>(Go("_SPlash"));
            // _SPlash.Start calls WhaffCheck and VersionCheckSend on this field, so the splash
            // cannot do its checks without this link.
            splash.nativeMgr = Add<NativePluginMgr>(Go("NativePlugin"));
            Add<UnityAdMgr>(Go("UnityAD"));
            GameObject gui = Go("GUI Root");
            Label(gui, "Logo", "Domino");
            Alert(Go("PopupContainer", gui), true);
        }

        /// <summary>
        /// Builds the scene that _SPlash loads by name once the version check reports success; each
        /// object made here reaches MainGm through one of its fields.
        /// </summary>
        static void MainScene()
        {
            MainGm main = Add<MainGm>(Go("_GM"));
            main.Audio = Audio("music");
            // Looked up by the name that Splash gives its plugin object rather than added again,
            // so the title screen uses the splash scene's NativePluginMgr.
            main.nativeMgr = Find<NativePluginMgr>("NativePlugin");
            main.admobManager = Add<AdMobManager>(Go("AdMob"));
            main.LoadLevel = LoadLevel();
            main.root = Go("StickRoot");
            main.Character = Go("Character");
            Add<Animation>(main.Character);
            // person and Character refer to the same object.
            main.person = main.Character;
            main.movieObject = Go("Movie");
            GameObject cam = Go("Camera");
            Place(cam, -205.1594f, 696.4417f, -652.5984f);
            main.camera = Add<Camera>(cam);
            Tween<TweenPosition>(cam);
            Tween<TweenRotation>(cam);

            GameObject gui = Go("GUI Root");
            main.GuiRoot = gui;
            main.title = Label(gui, "Title", "Domino");
            main.PlayButton = Button(gui, "PlayButton");
            // The lambda captures main, so a click calls PlayClick on this MainGm and passes its
            // own play button.
            OnClick(main.PlayButton, () => main.PlayClick(main.PlayButton));
            main.UserMapSettingButton = Button(gui, "UserMapSettingButton");
            main.bmManager = BMUI(gui);
            // Transform.Find returns null when the BMUI object has no child named GiftObject, and
            // reading gameObject from that null then throws.
            main.AdButton = main.bmManager.transform.Find("GiftObject").gameObject;
            main.popupContainer = Go("PopupContainer", gui);
            main.alert = Alert(main.popupContainer, false);
        }

        /// <summary>
        /// Makes a stick tagged Domino with a Rigidbody, a Collider and a MainLastStickCheck set to
        /// the given type.
        /// </summary>
        static GameObject MainStick(string name, MainLastStickCheck.StickType type)
        {
            GameObject stick = Go(name);
            stick.tag = "Domino";
            Add<Rigidbody>(stick);
            Add<Collider>(stick);
            Add<MainLastStickCheck>(stick).stickType = type;
            return stick;
        }

        /// <summary>
        /// Follows the MainScene pattern for the second title screen, but links no plugin, ad
        /// manager, camera tweens, key counter or popup.
        /// </summary>
        static void MainGm1Scene()
        {
            MainGm1 main = Add<MainGm1>(Go("_GM"));
            main.Audio = Audio("music");
            main.LoadLevel = LoadLevel();
            main.Character = Go("Character");
            Add<Animation>(main.Character);
            main.person = main.Character;
            main.movieObject = Go("Movie");
            main.root = Go("StickRoot");
            main.camera = Add<Camera>(Go("Camera"));
            GameObject gui = Go("GUI Root");
            main.title = Label(gui, "Title", "Domino");
            main.PlayButton = Button(gui, "PlayButton");
            OnClick(main.PlayButton, () => main.PlayClick(main.PlayButton));
            main.UserMapSettingButton = Button(gui, "UserMapSettingButton");
        }
    }
}
