// The scenes the app registers: Loading, which shows the load progress, and Main, which holds
// every screen, built as the scene files would hold them.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Runtime.RegisterScene("Loading", Loading);
        Runtime.RegisterScene("Main", MainScene);
    }

    static void Loading()
    {
        Build.Reset();
        var canvas = Build.Go("Canvas");
        Build.Script<LoadingScript>("Loading", canvas.transform);
        Build.WireAll();
    }

    static void MainScene()
    {
        Build.Reset();
        var canvas = Build.Go("Canvas");
        Build.Screen<SettingsScript>("Settings", canvas.transform);
        Build.WireAll();
    }
}
