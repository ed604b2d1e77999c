// Screens that no other scene loads, each in a scene of its own: the world pages (WorldGm), the stage
// grid (StageSelectGm) and the loading screen (Loading).
using System.Collections;
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static partial class SceneBook
    {
        // A closing transition that loads a scene when it completes, turning the GUI buttons off meanwhile.
        static GameObject CloseTransition(string name, string scene)
        {
            GameObject go = Go(name, null, false);
            Add<EffectListener>(go);
            Add<TransitionDominoCloseComplete>(go).sceneName = scene;
            Add<ScreenTransition>(go);
            return go;
        }

        static void WorldGmScene()
        {
            WorldGm gm = Add<WorldGm>(Go("_GM"));
            GameObject gui = Go("GUI Root");
            gm.ScrollView = Go("ScrollView", gui);
            UIScrollView scroll = Add<UIScrollView>(gm.ScrollView);
            for (int i = 1; i <= 5; i++) Button(gm.ScrollView, "World" + i);
            gm.World1Button = gm.ScrollView.transform.Find("World1").gameObject;
            gm.ScrollUIWidget = Add<UIWidget>(Go("Pages", gui));
            gm.ScrollUIWidget.width = 1000;
            gm.ScrollBar = Go("ScrollBar", gui);
            UIScrollBar bar = Add<UIScrollBar>(gm.ScrollBar);
            bar.value = 0;
            scroll.horizontalScrollBar = bar;
            gm.BackButton = Button(gui, "Back");
            gm.PrevButton = Button(gui, "Prev");
            gm.NextButton = Button(gui, "Next");
            gm.EmTransitionCloseWorld = CloseTransition("EmTransitionCloseWorld", "StageSelectGmScene");
            gm.EmTransitionCloseBack = CloseTransition("EmTransitionCloseBack", "MainScene");
        }

        static void StageSelectGmScene()
        {
            StageSelectGm gm = Add<StageSelectGm>(Go("_GM"));
            GameObject gui = Go("GUI Root");
            gm.StageGrid = Go("StageGrid", gui);
            Add<UIGrid>(gm.StageGrid);
            gm.BackButton = Button(gui, "Back");
            gm.EmTransitionCloseGamePlay = CloseTransition("EmTransitionCloseGamePlay", "game2");
            gm.EmTransitionCloseBack = CloseTransition("EmTransitionCloseBack", "WorldGmScene");
        }

        static GameObject LevelContainer()
        {
            GameObject container = Go("LevelContainer");
            Label(Button(container, "Level"), "Label");
            return container;
        }

        static void LoadingScene()
        {
            GameObject go = Go("Loading");
            Add<Loading>(go).LoadingLabel = Label(go, "Label", "Loading");
            Add<LoadingAnimation>(go);
        }
    }

    // The loading screen's animation, whose events call Loading: IncreaseStatus every 0.2 s for two
    // cycles of the dots, then LoadStart with the title, then LoadComplete once it has loaded.
    public class LoadingAnimation : MonoBehaviour
    {
        void Start() { StartCoroutine(Play()); }

        IEnumerator Play()
        {
            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForSeconds(0.2f);
                gameObject.SendMessage("IncreaseStatus");
            }
            gameObject.SendMessage("LoadStart", "MainScene");
            yield return null;
            gameObject.SendMessage("LoadComplete");
        }
    }
}
