// Plays the host's part: builds the game scene or the ad test scene in code, as Unity would load
// them, then runs the frame loop for a while; the project's log is printed as it runs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Each builder creates its root object inactive, sets the serialized fields, then activates it, so
/// Unity's Awake and OnEnable run with those fields already filled.
/// </summary>
public static class Scenes
{
    /// <summary>The stand-in token reply on this machine.</summary>
    public static string TokensUrl => new Uri(Path.Combine(AppContext.BaseDirectory, "tokens.json")).AbsoluteUri;

    public static void Register()
    {
        // Both ad test scene names build the same ad test scene.
        Host.RegisterScene("DordevelAdsTestScene", () => AdTest());
        Host.RegisterScene("DordevelAdsTestScene2", () => AdTest());
    }

    public static SceneContext Game()
    {
        // A fresh DordevelPlugin is created each time the scene is built, before the SceneContext
        // and its installer.
        Plugin();
        var go = Inactive("SceneContext");
        var context = go.AddComponent<SceneContext>();
        var installer = go.AddComponent<InjectionInstaller>();
        installer.ScreensParent = new GameObject("ScreensParent");
        installer.MainCamera = new GameObject("MainCamera").AddComponent<Camera>();
        go.SetActive(true);
        return context;
    }

    public static EvvovioAdsController AdTest()
    {
        Plugin();
        var go = Inactive("AdsTest");
        var controller = go.AddComponent<EvvovioAdsController>();
        controller.textField = new GameObject("Text").AddComponent<Text>();
        controller.buttonText = new GameObject("ButtonText").AddComponent<Text>();
        controller.image = new GameObject("Image").AddComponent<Image>();
        go.AddComponent<BackPressed>();
        go.SetActive(true);
        return controller;
    }

    /// <summary>
    /// With no queueUrl, the plug-in reads tokens.json beside the executable.
    /// </summary>
    public static DordevelPlugin Plugin(string queueUrl = null)
    {
        var go = Inactive("DordevelPlugin");
        var plugin = go.AddComponent<DordevelPlugin>();
        plugin.QueueURL = queueUrl ?? TokensUrl;
        go.SetActive(true);
        return plugin;
    }

    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument names the scene ("game" by default), the second the seconds to run (3
        // by default); float.Parse throws on text that is not a number.
        var scene = args.Length > 0 ? args[0] : "game";
        var seconds = args.Length > 1 ? float.Parse(args[1]) : 3f;
        Scenes.Register();
        // "ads" builds the ad test scene; any other name, "game" included, builds the game scene.
        if (scene == "ads")
            Host.RegisterScene(scene, () => Scenes.AdTest());
        else
            Host.RegisterScene(scene, () => Scenes.Game());
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.Run(seconds);
        // In the ad test scene no InjectionInstaller exists, so shown stays null and no screens
        // are listed.
        var shown = UnityEngine.Object.FindObjectOfType<InjectionInstaller>()?.ScreensParent.transform;
        if (shown != null)
            foreach (Transform screen in shown)
                Console.WriteLine("Screen " + screen.gameObject.name + (screen.gameObject.activeSelf ? " shown" : " hidden"));
        // Exceptions caught by the host during the run are counted, not rethrown here.
        Console.WriteLine(Host.Exceptions.Count + " exceptions");
    }
}
