/*
 * Builds the menu scene with Game.Start and checks its interface and flow. Covered are localised
 * labels and the record format, option toggles and mixer levels, camera navigation and escape,
 * saving on quit and reloading at the next start, and starting level one after an ad. Locked
 * levels, the demo panel with its store link, and loading scenes by number are checked as well.
 * Tests that rebuild the menu call Engine.Reset, then point Application.persistentDataPath back at
 * Game.SaveFolder, where savedata.dat lives, before Engine.Build("Menu") and a frame.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Text(string name) => Game.Get<Text>(name).text;

    [Fact]
    public void Job01_MenuOpensWithLanguageRecordAndOptionMarks()
    {
        Game.Start(vr: true);
        Assert.Equal("Play", Text("TextJugar"));
        // The record is zero-padded to eight digits, so 1234 shows as 00001234.
        Assert.Equal("Record: 00000000", Text("TextRecord"));
        Assert.False(Game.Get<Image>("DontVR").enabled);
        Assert.True(Game.Get<Image>("DontJoy").enabled);

        // The save file is JSON with fields such as OpcionMusicOn, record and levels. The UI
        // culture is switched to es-ES for the rebuild and restored in finally, so the Spanish
        // labels don't leak into later English checks.
        File.WriteAllText(Game.SaveFolder + "/savedata.dat", "{\"OpcionMusicOn\":false,\"record\":1234,\"levels\":1}");
        CultureInfo before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
        try
        {
            Engine.Reset();
            Application.persistentDataPath = Game.SaveFolder;
            Engine.Build("Menu");
            Engine.Frame();
            Assert.Equal("Jugar", Text("TextJugar"));
            Assert.Equal("Record: 00001234", Text("TextRecord"));
            Assert.Equal("Musica Off", Text("TextMusic"));
            Assert.True(Game.Get<Image>("DontMusic").enabled);
        }
        finally { CultureInfo.CurrentUICulture = before; }
    }

    [Fact]
    public void Job02_NavigationMovesTheCameraAndEscapeGoesBackThenQuits()
    {
        Game.Start();
        var anim = GameObject.Find("Camara").GetComponent<Animator>();
        Game.Menu.onOpcionesClick();
        // A menu click starts a camera animation that leaves the Detenido state, and 1.5 seconds
        // lets it finish. Cancel from a submenu sets subMenu back to Main and moves the camera
        // again instead of quitting. Only onScapeButton from the main menu quits, and quitting
        // writes savedata.dat.
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("Detenido"));
        Engine.Run(1.5f);
        Input.SetAxis("Cancel", 1);
        Engine.Frame();
        Input.SetAxis("Cancel", 0);
        Assert.Equal("Main", Game.Private(Game.Menu, "subMenu"));
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("Detenido"));
        Assert.False(Engine.hasQuit);
        Engine.Run(1.5f);
        Game.Menu.onScapeButton();
        Engine.Frame();
        Assert.True(Engine.hasQuit);
        Assert.True(File.Exists(Game.SaveFolder + "/savedata.dat"));
    }

    [Fact]
    public void Job03_OptionsToggleTextColourAndMixer()
    {
        Game.Start();
        Game.Menu.onMusicClick();
        Assert.Equal("Music Off", Text("TextMusic"));
        // Turning an option off sets the label's red channel to 1 and drops its mixer group to -80
        // dB. Turning music back on restores -4 dB.
        Assert.Equal(1f, Game.Get<Text>("TextMusic").color.r);
        Assert.True(Scenes.mixer.GetFloat("MusicVolumen", out float music) && music == -80f);
        Game.Menu.onSFXClick();
        Assert.True(Scenes.mixer.GetFloat("SFXVolumen", out float sfx) && sfx == -80f);
        Game.Menu.onJoyClick();
        // Reverse joystick turns on, and since Game.Start was called without vr, the VR label
        // reads Off.
        Assert.Equal("Reverse Joystick On", Text("TextJoy"));
        Assert.Equal("Virtual Reality Off", Text("TextVR"));
        Game.Menu.onMusicClick();
        Assert.True(Scenes.mixer.GetFloat("MusicVolumen", out music) && music == -4f);
    }

    [Fact]
    public void Job04_SaveOnQuitAndReadBackAtNextStart()
    {
        Game.Start();
        Game.GC.savingData.record = 4321;
        // Application.Quit plus a frame writes the 4321 record. The rebuilt menu reads it back,
        // with OpcionVROn still false.
        Application.Quit();
        Engine.Frame();
        Engine.Reset();
        Application.persistentDataPath = Game.SaveFolder;
        Engine.Build("Menu");
        Engine.Frame();
        Assert.Equal(4321, Game.GC.savingData.record);
        Assert.False(Game.GC.savingData.OpcionVROn);
        Assert.Equal("Record: 00004321", Text("TextRecord"));
    }

    [Fact]
    public void Job05_LevelOneStartsAfterAnAd()
    {
        Game.Start();
        // The click shows an ad at once, and one frame later Planeta1 is loaded with EscenaActual
        // set to 1.
        Game.Menu.onSceneClick(1);
        Assert.True(UnityAds.viewed);
        Engine.Frame();
        Assert.Equal("Planeta1", Engine.sceneName);
        Assert.Equal(1, Game.GC.EscenaActual);
    }

    [Fact]
    public void Job05_LockedLevelAndRefusedAd()
    {
        Game.Start();
        var audio = Game.Menu.GetComponent<AudioSource>();
        // Level 2 plays the Error clip both while locked and after levels is raised to 2. The clip
        // is cleared in between so the second check proves the click set it again.
        Game.Menu.onSceneClick(2);
        Assert.Equal("Error", audio.clip.name);
        Game.GC.savingData.levels = 2;
        audio.clip = null;
        Game.Menu.onSceneClick(2);
        Assert.Equal("Error", audio.clip.name);

        // With ads unsupported, level 1 shows ErrorCanvas for about two seconds and then stays in
        // the menu with EscenaActual 0.
        Advertisement.isSupported = false;
        Game.Menu.onSceneClick(1);
        Assert.NotNull(GameObject.Find("ErrorCanvas"));
        Engine.Run(2.1f);
        Assert.Null(GameObject.Find("ErrorCanvas"));
        Assert.Equal("Menu", Engine.sceneName);
        Assert.Equal(0, Game.GC.EscenaActual);
    }

    [Fact]
    public void Job06_DemoPanelClosesAndOpensTheStore()
    {
        Game.Start();
        Assert.NotNull(GameObject.Find("DemoCanvas"));
        Assert.Contains("full version !!\nMore scenes", Text("TextDemo"));
        Game.Menu.OnDemoCloseButtonClick();
        Assert.Null(GameObject.Find("DemoCanvas"));
        // The store link is caught from Console.Out, which must contain a market details URL. The
        // original writer is restored in finally.
        var output = new StringWriter();
        TextWriter before = Console.Out;
        Console.SetOut(output);
        try { Game.Menu.OnDemoGooglePlayClick(); }
        finally { Console.SetOut(before); }
        Assert.Contains("market://details?id=", output.ToString());
    }

    [Fact]
    public void Job07_ScenesLoadByNumber()
    {
        Game.Start();
        Game.GC.EscenaActual = 1;
        // LoadNextScene goes from 1 to Planeta2. ReloadScene cycles the four planets, so 7 gives
        // Planeta3, 12 gives Planeta4 and 9 gives Planeta1, fitting ((n - 1) mod 4) + 1. Both 0
        // and 13 load Menu. Single checks that scene changes leave one GameController.
        Game.GC.LoadNextScene();
        Engine.Frame();
        Assert.Equal("Planeta2", Engine.sceneName);
        Assert.Equal(2, Game.GC.EscenaActual);
        foreach (var (scene, name) in new[] { (7, "Planeta3"), (12, "Planeta4"), (9, "Planeta1"), (0, "Menu") })
        {
            Game.GC.EscenaActual = scene;
            Game.GC.ReloadScene();
            Engine.Frame();
            Assert.Equal(name, Engine.sceneName);
        }
        Game.GC.EscenaActual = 13;
        Game.GC.ReloadScene();
        Engine.Frame();
        Assert.Equal("Menu", Engine.sceneName);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameController>());
    }
}
