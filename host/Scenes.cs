// The scenes the app registers: Loading, which shows the load progress, and Main, which holds
// every screen, built as the scene and prefab files would hold them.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;
using static Build;

public static partial class Scenes
{
    public static void Register()
    {
        Runtime.RegisterScene("Loading", Loading);
        Runtime.RegisterScene("Main", MainScene);
    }

    static void Loading()
    {
        Reset();
        var canvas = Go("Canvas");
        Script<LoadingScript>("Loading", canvas.transform);
        WireAll();
    }

    static void MainScene()
    {
        Reset();
        var canvas = Go("Canvas").AddComponent<Canvas>();
        var c = canvas.transform;
        // DataControlScript comes first, so its Start, which hands the data to every screen, runs first.
        var data = Script<DataControlScript>("Data", c);
        data.gameObject.AddComponent<MigrationScript>();
        var credits = Go("Credits", c);
        credits.AddComponent<VerticalLayoutGroup>();
        data.creditsText = Label("Names", credits.transform);
        Shell(c, canvas);
        PvEReference(c);
        CollectionBook(c);
        PvEOnline(c);
        PvP(c);
        ShopAndCosmetics(c);
        BattlePassAndMap(c);
        Services(c);
        WireAll();
    }
}
