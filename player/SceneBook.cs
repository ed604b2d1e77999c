// The scenes and prefabs the game loads, built in code with only the objects the scripts look up or
// read from their Inspector fields, and the Inspector wiring they rely on. Art is left out.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static partial class SceneBook
    {
        /// <summary>
        /// Scene names and prefab paths map to builder delegates; assigning by key replaces any
        /// earlier entry with the same name.
        /// </summary>
        public static void Register()
        {
            Engine.Scenes["Splash"] = Splash;
            Engine.Scenes["MainScene"] = MainScene;
            Engine.Scenes["MainGm1Scene"] = MainGm1Scene;
            Engine.Scenes["StageSelectScene2"] = StageSelectScene2;
            Engine.Scenes["game2"] = Game2;
            Engine.Scenes["WorldGmScene"] = WorldGmScene;
            Engine.Scenes["StageSelectGmScene"] = StageSelectGmScene;
            Engine.Scenes["LoadingScene"] = LoadingScene;
            // MainStick1 and MainStick3 differ only in their object name; MainStick2 is the one
            // built with the infinite type.
            Engine.Prefabs["Prefab/Main/MainStick1"] = () => MainStick("MainStick1", MainLastStickCheck.StickType.normal);
            Engine.Prefabs["Prefab/Main/MainStick2"] = () => MainStick("MainStick2", MainLastStickCheck.StickType.infinite);
            Engine.Prefabs["Prefab/Main/MainStick3"] = () => MainStick("MainStick3", MainLastStickCheck.StickType.normal);
            // The flag chooses the stage layout, with three stars, or the world layout, with a
            // star label and a "Sil" sprite.
            Engine.Prefabs["Prefab/World/RecordItem"] = () => RecordItem(false);
            Engine.Prefabs["Prefab/World/RecordItem2"] = () => RecordItem(true);
            Engine.Prefabs["Prefab/World/HelpItem"] = HelpItem;
            Engine.Prefabs["Prefab/World/StoreItem"] = StoreItem;
            Engine.Prefabs["Prefab/NormalStick"] = NormalStick;
            Engine.Prefabs["Prefab/FixStick"] = FixStick;
            Engine.Prefabs["Prefab/ground"] = Ground;
            Engine.Prefabs["Prefab/ladder"] = Ladder;
            Engine.Prefabs["Prefab/door"] = Door;
            Engine.Prefabs["Prefab/Stage/LevelContainer"] = LevelContainer;
            // The Lock prefab is a parentless sprite showing "lock".
            Engine.Prefabs["Prefab/Stage/Lock"] = () => Sprite(null, "Lock", "lock").gameObject;
            // Both effect prefabs are empty, named objects.
            Engine.Prefabs["Prefab/Effect/boomRoot"] = () => Go("boomRoot");
            Engine.Prefabs["Prefab/Effect/finshPartical"] = () => Go("finshPartical");
        }

        // ---- Parts several scenes share ----

        static MasterAudio Audio(params string[] buses)
        {
            MasterAudio audio = Add<MasterAudio>(Go("MasterAudio"));
            // One GroupBus per name, in the order given.
            foreach (string bus in buses) audio.groupBuses.Add(new GroupBus { busName = bus });
            return audio;
        }

        static AlertMgr Alert(GameObject popupContainer, bool active)
        {
            // The caller chooses whether the alert container starts visible; both callers pass
            // true.
            GameObject c = Go("AlertContainer", popupContainer, active);
            AlertMgr alert = Add<AlertMgr>(c);
            alert.title = Localized(c, "Title");
            alert.message = Localized(c, "Message");
            alert.okButton = Button(c, "OkButton");
            // The OK and Cancel labels are children of their buttons, so the labels move and hide
            // with them.
            alert.okLabel = Localized(alert.okButton, "Label");
            alert.cancelButton = Button(c, "CancelButton");
            alert.cancelLabel = Localized(alert.cancelButton, "Label");
            return alert;
        }

        static KeyUseEffectMgr KeyEffect(GameObject parent)
        {
            GameObject go = Go("KeyUseEffect", parent, false);
            KeyUseEffectMgr effect = Add<KeyUseEffectMgr>(go);
            effect.sprite = Sprite(go, "effect", "key");
            TweenPosition move = Tween<TweenPosition>(effect.sprite.gameObject);
            // The key sprite rises to (0, 60, 0) while fading to alpha 0; both tweens stay
            // disabled until KeyUseEffectMgr plays them.
            move.to = new Vector3(0, 60, 0);
            TweenAlpha fade = Tween<TweenAlpha>(effect.sprite.gameObject);
            fade.to = 0;
            effect.label = Label(go, "Label");
            return effect;
        }

        // GUI Root/BMUI: the key counter and the free-key gift button.
        static BMUIManager BMUI(GameObject guiRoot)
        {
            GameObject bmui = Go("BMUI", guiRoot);
            BMUIManager bm = Add<BMUIManager>(bmui);
            GameObject key = Sprite(bmui, "key", "key").gameObject;
            bm.keyLabel = Label(key, "keyLabel");
            // The key icon pulses to 1.3 times its size in x and y over 0.3 s.
            TweenScale shake = Tween<TweenScale>(key);
            shake.to = new Vector3(1.3f, 1.3f, 1);
            shake.duration = 0.3f;
            bm.keyLockTween = shake;
            // GiftObject gets no field here; StageSelectScene2 finds it by this name under BMUI.
            Button(bmui, "GiftObject");
            bm.keyEffect = KeyEffect(bmui);
            return bm;
        }

        // The closing transition that LoadLevelGm starts.
        static LoadLevelGm LoadLevel()
        {
            // The transition object starts inactive at the scene root, apart from the LoadLevel
            // object, and LoadLevelGm reaches it only through load.close.
            GameObject close = Go("EmTransitionClose", null, false);
            SceneEffect effect = Add<SceneEffect>(close);
            Add<ScreenTransition>(close);
            LoadLevelGm load = Add<LoadLevelGm>(Go("LoadLevel"));
            load.close = effect;
            return load;
        }
    }
}
