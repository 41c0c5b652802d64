using UnityEngine;
using UnityEngine.UI;

// The two scenes before the game: the splash, which loads the loading screen, and the loading
// screen with its bar, percent, hints, fade, aurora and moving penguin, which loads MainScene.
public static class Scenes
{
    public static void Splash(bool inter)
    {
        var camera = Make.Obj("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        camera.tag = "MainCamera";
        Transform canvas = Make.Ui("Canvas", null, typeof(Canvas)).transform;
        var splash = Make.Obj("Splash", null).AddComponent<Splash>();
        splash.inter = inter;
        if (inter) return;

        splash.Bar = Make.Image("Bar", canvas, "LoadingBar");
        splash.Percent = Make.Text("Percent", canvas);
        splash.Hints = Make.Text("Hints", canvas);
        splash.aurora = Make.Obj("Aurora", null);
        Make.Drawn(splash.aurora, "Aurora", 25, 6);

        Image fade = Make.Image("FadePanel", canvas);
        splash.myEffect = fade.gameObject.AddComponent<UI_Effects>();
        splash.myEffect.FadePanel = true;
        splash.myEffect.InitialBlack = true;

        GameObject penguin = Make.Obj("LoadingPenguin", null, new Vector3(-8, -3, 0), typeof(Rigidbody2D));
        penguin.GetComponent<Rigidbody2D>().isKinematic = true;
        Make.Drawn(penguin, "PenguinWalk", 1, 1);
        Make.Box(penguin, 1, 1);
        splash.pengiun = penguin.AddComponent<Splash_Move>();
        Make.Box(Make.Obj("PenguinGoal", null, new Vector3(8, -3, 0)), 1, 4, true);
    }
}
