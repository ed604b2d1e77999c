// StageSelectScene2: the world and stage records, the key counter, settings, help and the key store.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static partial class SceneBook
    {
        /// <summary>
        /// Builds the select scene around WorldManager; the world and stage records share one
        /// manager, one TouchController and one dancer motion, and the BMUI key sprite doubles as
        /// the store button.
        /// </summary>
        static void StageSelectScene2()
        {
            WorldManager gm = Add<WorldManager>(Go("_GM"));
            Audio("effect", "dance", "music");
            gm.LoadLevel = LoadLevel();
            GameObject cam = Go("Camera3d");
            // The camera has no parent, so this is its world position.
            Place(cam, 29.99011f, -105.1016f, -1465.567f);
            gm.Camera3d = Add<Camera>(cam);
            gm.movieObj = Go("Movie");
            // The Loading placeholder starts inactive.
            gm.Loading = Go("Loading", null, false);
            TouchController touch = Add<TouchController>(Go("TouchController"));
            GameObject dancer = Go("Dancer");
            Add<Animation>(dancer);
            WorldPlayerMotion motion = Add<WorldPlayerMotion>(dancer);

            GameObject gui = Go("GUI Root");
            gm.GuiRoot = gui;
            // The two records differ only in name and SelectType; both use the same manager, touch
            // controller and dancer motion.
            gm.world = Record(gui, "WorldRecord", RecordUI.SelectType.world, gm, touch, motion);
            gm.stage = Record(gui, "StageRecord", RecordUI.SelectType.stage, gm, touch, motion);
            gm.NextBtn = Button(gui, "Next");
            gm.StartBnt = Button(gui, "Start");
            gm.BackBtn = Button(gui, "Back");
            gm.Bar = Go("Bar", gui);
            Tween<TweenRotation>(gm.Bar);
            Tween<TweenPosition>(gm.Bar);
            gm.TextLabel = TitleText(gui, "TextLabel");
            gm.TitleLabel = TitleText(gui, "TitleLabel");
            gm.bmManager = BMUI(gui);
            // GiftObject is found by the name BMUI gave it, so renaming that button breaks this
            // lookup.
            gm.AdButton = gm.bmManager.transform.Find("GiftObject").gameObject;
            gm.popupContainer = Go("PopupContainer", gui);
            // BMUI's key sprite becomes the store button inside Popups.
            Popups(gui, gm.popupContainer, gm.bmManager.transform.Find("key").gameObject);
            gm.alert = Alert(gm.popupContainer, true);
        }

        static UILabel TitleText(GameObject parent, string name)
        {
            UILabel label = Label(parent, name);
            // Both tweens are added disabled, for WorldManager to play.
            Tween<TweenPosition>(label.gameObject);
            Tween<TweenScale>(label.gameObject);
            return label;
        }

        static RecordUI Record(GameObject gui, string name, RecordUI.SelectType type, WorldManager gm, TouchController touch, WorldPlayerMotion motion)
        {
            GameObject container = Go(name, gui);
            GameObject sub = Go("SubContainer", container);
            GameObject items = Go("Record", sub);
            RecordUI record = Add<RecordUI>(container);
            // The container is both the object holding RecordUI and its ReCordContainer field;
            // items go two levels down, in SubContainer/Record.
            record.ReCordContainer = container;
            record.SubContainer = sub;
            record.Record = items;
            record.gm = gm;
            record.menu = Add<SwipeMenuCS>(container);
            record.ctrl = touch;
            record.selectType = type;
            record.motion = motion;
            return record;
        }

        // The settings panel, the help list, the domino page and the store; the same objects serve game2.
        static void Popups(GameObject gui, GameObject popups, GameObject storeButton)
        {
            GameObject setting = Go("Setting", gui);
            SettingManager settings = Add<SettingManager>(setting);
            settings.settingBtn = Button(setting, "SettingButton");
            settings.btnContainer = Go("ButtonContainer", setting);
            // The settings button row sits at (362, 420, 0), relative to Setting.
            Place(settings.btnContainer, 362, 420, 0);
            Tween<TweenPosition>(settings.btnContainer);
            settings.helpBtn = Button(settings.btnContainer, "help");
            settings.musicBtn = Button(settings.btnContainer, "music");
            settings.soundBtn = Button(settings.btnContainer, "sound");
            settings.storeBtn = storeButton;
            // Both callers pass a sprite already named "key" without a UIButton, so the name stays
            // and the object gets exactly one UIButton.
            storeButton.name = "key";
            Add<UIButton>(storeButton);

            GameObject block = Go("NewBlockContainer", popups, false);
            NewBlockManager newBlock = Add<NewBlockManager>(block);
            newBlock.sprite = Sprite(block, "domino");
            newBlock.nameLabel = Localized(block, "Name");
            newBlock.textLabel = Localized(block, "Text");
            GameObject blockClose = Button(block, "Close");
            // The lambda captures block, so Close hides this page directly, without a call to
            // NewBlockManager.
            OnClick(blockClose, () => block.SetActive(false));

            GameObject help = Go("HelpContainer", popups, false);
            HelpManager helpMgr = Add<HelpManager>(help);
            helpMgr.scroll = Add<UIScrollView>(Go("Scroll", help));
            helpMgr.grid = Add<UIGrid>(Go("Grid", helpMgr.scroll.gameObject));
            helpMgr.newBlockMgr = newBlock;
            // The help Close button calls HelpManager.Hide.
            OnClick(Button(help, "Close"), helpMgr.Hide);
            settings.helpContainer = helpMgr;

            GameObject store = Go("Store Container", popups, false);
            StoreGm storeGm = Add<StoreGm>(store);
            // The store's Close button is only handed to StoreGm; no click handler is wired to it
            // here.
            storeGm.closeBtn = Button(store, "Close");
            storeGm.scroll = Add<UIScrollView>(Go("Scroll", store));
            storeGm.grid = Add<UIGrid>(Go("Grid", storeGm.scroll.gameObject));
            settings.storeContainer = storeGm;
        }

        static GameObject RecordItem(bool stage)
        {
            // The object name matches the last part of the prefab path that builds it.
            GameObject item = Go(stage ? "RecordItem2" : "RecordItem");
            Add<UILabel>(item);
            Sprite(item, "Lock", "open");
            if (stage)
            {
                GameObject stars = Go("StarContainer", item);
                // Stars star1 to star3 are all tinted with Constants.RecordTextColor2.
                for (int i = 1; i <= 3; i++) Sprite(stars, "star" + i, "star").color = Constants.RecordTextColor2;
            }
            else
            {
                Label(item, "StarInfo");
                Sprite(item, "Sil");
            }
            return item;
        }

        static GameObject HelpItem()
        {
            // The item is a parentless button whose sprite name is "HelpItem".
            GameObject item = Button(null, "HelpItem");
            Sprite(item, "domino");
            Localized(item, "Label");
            return item;
        }

        static GameObject StoreItem()
        {
            GameObject item = Button(null, "StoreItem");
            // "Key count" includes a space, so a path lookup must match it exactly.
            Label(item, "Key count");
            Label(item, "Price");
            Sprite(item, "Sale", "sale");
            Label(item, "Percent");
            return item;
        }
    }
}
