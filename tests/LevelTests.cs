/*
 * Drives level scenes through the Game, Engine and Program helpers and checks gameplay from the
 * outside. The areas covered are ship placement and the HUD at start, oxygen drain and death,
 * walking, flying and looking, enemy spawning and automatic fire, items, extra lives, respawn and
 * game over, building and fuelling the ship, the demo video, cancelling to the menu, the VR rig
 * and small UI pieces. Every test first calls Game.StartLevel, and later steps read the scene it
 * builds through Game.Level and Game.Player. Time moves only through Engine.Frame and Engine.Run,
 * so waits such as 4.1 or 5.1 seconds sit just past a delay the level runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.VR;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Tests that call Single on this list first set pausaEntreEnemigos to 1000, so that only the
    /// hand-made enemy is present.
    /// </summary>
    static GameObject[] Enemies() => Game.Enemies();

    /// <summary>Moves the player beside a collider and lets a frame's Move touch it.</summary>
    static void Touch(string name)
    {
        // The -1.2 offset on z puts the player just in front of the object, so the next frame's
        // movement reaches its collider. GameObject.Find returns null for a missing or inactive
        // name, and then this line throws.
        Game.Player.transform.position = GameObject.Find(name).transform.position + new Vector3(0, 0, -1.2f);
        Engine.Frame();
    }

    [Fact]
    public void Job08_LevelStartPlacesShipAndShowsDisplays()
    {
        Game.StartLevel();
        LevelController lc = Game.Level;
        Assert.True(GameObject.Find("VirtualJoystick").activeSelf);
        // Ship parts rest at y 0.2 while the player stands at 0. Job10 relies on that same ground
        // height when it expects the player back at 0 after falling.
        Assert.Equal(0.2f, GameObject.Find("Ship0").transform.position.y, 3);
        Assert.Equal(new Vector3(10, 0.2f, 0), GameObject.Find("Ship1").transform.position);
        Assert.Equal(0f, Game.Player.transform.position.y, 3);
        Assert.All(lc.vidasUI, i => Assert.Equal("UIVida", i.sprite.name));
        Assert.Equal("0", lc.puntuacionGUI.text);
        // Material slot 2 of the weapon mesh carries the gun display texture. It reads
        // ArmaDisplay0 at start and ArmaDisplay1 after one GunBattery pickup in RulesTests.
        Assert.Equal("ArmaDisplay0", lc.Arma.GetComponent<SkinnedMeshRenderer>().materials[2].mainTexture.name);
        Assert.Equal("Fuel0", lc.fuelIndicator.mainTexture.name);
        Assert.Equal(10, lc.sceneSettings.cantidadEnemigos);
    }

    [Fact]
    public void Job09_OxygenDrainsBreathesFastAndKills()
    {
        Game.StartLevel();
        float before = Game.Level.oxigeno;
        Engine.Run(1);
        // At the level-one duracionO2 of 300 seconds, which RulesTests asserts, one second removes
        // 100/300, about 0.33, from a 100-point tank. Precision 2 allows for frame rounding.
        Assert.Equal(before - 100f / 300, Game.Level.oxigeno, 2);
        // Setting 19.9 by hand must, within one frame, turn RespiraLento off and put the
        // fast-breathing clip on the first AudioSource.
        Game.Level.oxigeno = 19.9f;
        Engine.Frame();
        Assert.False(Game.Player.RespiraLento);
        Assert.Equal("RespiracionRapida", Game.Player.GetComponents<AudioSource>()[0].clip.name);
        // Running out of oxygen kills on the next frame without any contact.
        Game.Level.oxigeno = 0;
        Engine.Frame();
        Assert.True(Game.Player.Muerto);
    }

    [Fact]
    public void Job10_WalkFlyFallAndLook()
    {
        Game.StartLevel();
        // With the fly axis held on the ground, one second must carry the player beyond z 3 while
        // the controller stays grounded.
        Input.SetAxis("CustomButtonFly", 1);
        Engine.Run(1);
        Assert.True(Game.Player.transform.position.z > 3);
        Assert.True(Game.Player.GetComponent<CharacterController>().isGrounded);
        // Lifting the player 20 units puts it in the air. With fly held it must stay above 19 for
        // half a second, burn jetpack fuel and play the thruster. Releasing fly lets it fall back
        // to y 0 within 3 seconds with the thruster stopped.
        Game.Player.transform.position += new Vector3(0, 20, 0);
        Engine.Run(0.5f);
        Assert.True(Game.Player.transform.position.y > 19);
        Assert.True(Game.Level.JetpacFuel < 100);
        Assert.True(Game.Player.Propulsor.isPlaying);
        Input.SetAxis("CustomButtonFly", 0);
        Engine.Run(3);
        Assert.Equal(0f, Game.Player.transform.position.y, 3);
        Assert.False(Game.Player.Propulsor.isPlaying);

        // HandleInput given 0.75 reads back as 0.5 on the Horizontal axis. One second at that
        // value turns both the VR_System rig and the player to 45 degrees of yaw. The 0.5 call
        // afterwards replaces that input before the pitch steps.
        Program.Run("Horizontal HandleInput 0.75");
        Assert.Equal(0.5f, CrossPlatformInputManager.GetAxis("Horizontal"));
        Engine.Run(1);
        Assert.Equal(45f, Game.Level.VR_System.eulerAngles.y, 0);
        Assert.Equal(45f, Game.Player.transform.eulerAngles.y, 0);
        Program.Run("Horizontal HandleInput 0.5");

        // Full Vertical input reaches 90 degrees of pitch in two seconds. With OpcionJoystick on,
        // the same input goes from 90 to 45 in half a second, which is 90 degrees a second. Two
        // more seconds would reach -135, but the angle stops at -90, which eulerAngles reports as
        // 270.
        Program.Run("Vertical HandleInput 1");
        Engine.Run(2);
        Assert.Equal(90f, Game.Level.VR_System.eulerAngles.x, 0);
        Game.GC.savingData.OpcionJoystick = true;
        Engine.Run(0.5f);
        Assert.Equal(45f, Game.Level.VR_System.eulerAngles.x, 0);
        Engine.Run(2);
        Assert.Equal(270f, Game.Level.VR_System.eulerAngles.x, 0);
    }

    [Fact]
    public void Job11_EnemiesOfThePlanetSpawnUpToTheCount()
    {
        // types is indexed by planet minus one: scene 1 must spawn only Asteroide clones, 2 Pelos,
        // 3 Nave and 4 Ovni, all parented under an object named Enemigos.
        string[] types = { "Asteroide", "Pelos", "Nave", "Ovni" };
        for (int planet = 1; planet <= 4; planet++)
        {
            Game.StartLevel();
            Game.GC.EscenaActual = planet;
            Game.GC.ReloadScene();
            Engine.Frame();
            Game.Player.transform.position = new Vector3(0, 0, 400);
            Engine.Run(25);
            GameObject[] enemies = Enemies();
            Assert.NotEmpty(enemies);
            // Within 25 seconds the spawner may fall short of cantidadEnemigos, but it must not
            // exceed it.
            Assert.True(enemies.Length <= Game.Level.sceneSettings.cantidadEnemigos);
            Assert.All(enemies, e => Assert.Equal(types[planet - 1] + "(Clone)", e.name));
            Assert.All(enemies, e => Assert.Equal("Enemigos", e.transform.parent.name));
        }
    }

    [Fact]
    public void Job12_AutomaticFireScoresAndDestroysTheEnemy()
    {
        Game.StartLevel();
        Game.Level.sceneSettings.pausaEntreEnemigos = 1000;
        GameController.InstanciaEnemigo("Nave");
        Engine.Frame();
        GameObject nave = Enemies().Single();
        Transform cam = GameObject.Find("Camara").transform;
        // Chase speed is zeroed first so that, a frame later, the ship stays where it is put: 30
        // units straight ahead of the camera and facing away. The next frame sets enemigoEnMira,
        // and the one after fires a Laser clone with no input at all.
        nave.GetComponent<Enemy_Nave>().velocidadPersecucion = 0;
        Engine.Frame();
        nave.transform.position = cam.position + cam.forward * 30;
        nave.transform.rotation = Quaternion.LookRotation(cam.forward);
        Engine.Frame();
        Assert.True(Game.Player.enemigoEnMira);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Laser(Clone)"));
        Engine.Run(1);
        // Each kill here adds 150, so the score runs 150, 300, then 450 after the Pelos. A killed
        // enemy is either destroyed or has its hit collider off; for the Ovni that collider is on
        // its Model child.
        Assert.Equal(150, Game.GC.puntos);
        Assert.True(nave == null || !nave.GetComponent<BoxCollider>().enabled);

        GameController.InstanciaEnemigo("Ovni");
        Engine.Frame();
        GameObject ovni = Enemies().Single(e => e.name == "Ovni(Clone)");
        ovni.GetComponent<Enemy_Ovni>().velocidadPersecucion = 0;
        Engine.Frame();
        ovni.transform.position = cam.position + cam.forward * 30;
        ovni.transform.rotation = Quaternion.LookRotation(cam.forward);
        Engine.Run(1);
        Assert.Equal(300, Game.GC.puntos);
        Assert.True(ovni == null || !ovni.GetComponent<Enemy_Ovni>().Model.GetComponent<BoxCollider>().enabled);

        // A shot Pelos waits out its splash where it was hit, no longer a target.
        GameController.InstanciaEnemigo("Pelos");
        Engine.Frame();
        GameObject pelos = Enemies().Single(e => e.name == "Pelos(Clone)");
        pelos.transform.position = cam.position + cam.forward * 20;
        // Unlike the two ships, the Pelos is turned to face the camera and keeps its chase speed.
        pelos.transform.rotation = Quaternion.LookRotation(-cam.forward);
        Engine.Run(1);
        Assert.Equal(450, Game.GC.puntos);
        Vector3 hit = pelos.transform.position;
        Game.Player.enemigoEnMira = false;
        Engine.Frame();
        Assert.Equal(hit, pelos.transform.position);
        Assert.False(Game.Player.enemigoEnMira);
    }

    [Fact]
    public void Job13_ItemsFallLandAndArePickedUp()
    {
        Game.StartLevel();
        // Waiting PausaEntreItems plus five seconds lets the first item drop and settle at y 0.5,
        // and that item is expected to be a coin with its particles playing.
        Engine.Run(Game.Level.PausaEntreItems + 5);
        Item coin = Object.FindObjectsOfType<Item>().First();
        Assert.Equal(TipoItem.Moneda, coin.tipoItem);
        Assert.Equal(0.5f, coin.transform.position.y, 3);
        Assert.True(coin.GetComponent<ParticleSystem>().isPlaying);
        // Half a unit below the coin, the player overlaps it. After two frames the coin compares
        // equal to null through Unity's overloaded equality, 100 points are added and a Chirivitas
        // sparkle exists.
        Game.Player.transform.position = coin.transform.position - new Vector3(0, 0.5f, 0);
        Engine.Frame();
        Engine.Frame();
        Assert.True(coin == null);
        Assert.Equal(100, Game.GC.puntos);
        Assert.NotNull(GameObject.Find("Chirivitas(Clone)"));
    }

    [Fact]
    public void Job14_ExtraLifeEvery5000PointsUpToThree()
    {
        Game.StartLevel();
        // Lives come every 5000 points. With 4999 nothing changes, and the 5000th point raises
        // vidas from 1 to 2 and fills the second icon. After 15000 points vidas stops at 3, while
        // vidaExtra still advances to 4.
        Game.GC.vidas = 1;
        Game.Level.sumaPuntos(4999);
        Assert.Equal(1, Game.GC.vidas);
        Game.Level.sumaPuntos(1);
        Assert.Equal(2, Game.GC.vidas);
        Assert.Equal("UIVida", Game.Level.vidasUI[1].sprite.name);
        Game.Level.sumaPuntos(5000);
        Game.Level.sumaPuntos(5000);
        Assert.Equal(3, Game.GC.vidas);
        Assert.Equal(4, Game.GC.vidaExtra);
    }

    [Fact]
    public void Job15_DeathRespawnAndGameOver()
    {
        Game.StartLevel();
        // Touching DeathZone kills at once and leaves 2 lives. While the player is dead the helmet
        // Casco is on layer 0. After 4.1 seconds the player is back at the origin with oxygen
        // refilled from 50 to 100 and the helmet on layer 8.
        Touch("DeathZone");
        Assert.True(Game.Player.Muerto);
        Assert.Equal(2, Game.GC.vidas);
        Assert.Equal(0, GameObject.Find("Player/Meshes/Casco/Casco").layer);
        Game.Level.oxigeno = 50;
        Engine.Run(4.1f);
        Assert.False(Game.Player.Muerto);
        Assert.Equal(100, Game.Level.oxigeno, 0);
        Assert.Equal(8, GameObject.Find("Player/Meshes/Casco/Casco").layer);
        Assert.Equal(new Vector3(0, 0, 0), Game.Player.transform.position);

        // The three-second wait is needed because Matar is ignored for three seconds after a
        // respawn, as RulesTests shows. With no lives left, that kill shows GameOverImage and
        // stores 700 as the record; 5.1 seconds later the menu scene is loaded.
        Game.GC.vidas = 0;
        Game.GC.puntos = 700;
        Engine.Run(3);
        Game.Player.Matar();
        Assert.True(Game.Level.GameOverImage.enabled);
        Assert.Equal(700, Game.GC.savingData.record);
        Engine.Run(5.1f);
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void Job16_BuildFuelAndTakeOff()
    {
        Game.StartLevel();
        LevelController lc = Game.Level;
        // Ship1 is picked up and taken to Ship0 as the first stage, then Ship2. Each of four
        // barrels taken to Ship0 adds one to ShipFuelCount and one step to the gauge, up to Fuel4.
        // A further touch with the ship full sets despega.
        Touch("Ship1");
        Assert.True(lc.llevaPiezaNave1);
        Touch("Ship0");
        Assert.Equal(1, lc.piezasPuestas);
        Touch("Ship2");
        Touch("Ship0");
        Assert.Equal(2, lc.piezasPuestas);
        for (int barrel = 1; barrel <= 4; barrel++)
        {
            // The barrel flag is set by hand here rather than by collecting a barrel item.
            lc.llevaBarrilFuel = true;
            Touch("Ship0");
            Assert.Equal(barrel, lc.ShipFuelCount);
        }
        Assert.Equal("Fuel4", lc.fuelIndicator.mainTexture.name);
        Touch("Ship0");
        Assert.True(lc.despega);
        Engine.Frame();
        // One frame after take-off starts, the Player object is gone. After 21 seconds the pack
        // and the top part are above 100 units, the score has become the record, the demo canvas
        // is up and the joystick is hidden.
        Assert.Null(GameObject.Find("Player"));
        Engine.Run(21);
        Assert.True(lc.NavePack.position.y > 100);
        Assert.True(GameObject.Find("Ship2").transform.position.y > 100);
        Assert.Equal(Game.GC.puntos, Game.GC.savingData.record);
        Assert.NotNull(GameObject.Find("DemoCanvas"));
        Assert.False(GameObject.Find("VirtualJoystick") != null);
    }

    [Fact]
    public void Job17_DemoVideoLoadsLevelTwoOnlyWhenFinished()
    {
        Game.StartLevel();
        // Without a preset ad result, the click leaves the game on Planeta1. Only a Finished
        // result loads Planeta2, whose 20 enemies and 240 seconds of oxygen match the band
        // RulesTests checks for scene 4. With ads unsupported, the click goes to the menu instead.
        Game.Level.OnVervideoClic();
        Engine.Run(1);
        Assert.Equal("Planeta1", Engine.sceneName);

        Advertisement.SetNextResultForTest(ShowResult.Finished);
        Game.Level.OnVervideoClic();
        Engine.Run(0.2f);
        Assert.Equal("Planeta2", Engine.sceneName);
        Assert.Equal(20, Game.Level.sceneSettings.cantidadEnemigos);
        Assert.Equal(240f, Game.Level.duracionO2);

        Advertisement.isSupported = false;
        Game.Level.OnVervideoClic();
        Engine.Frame();
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void Job18_CancelInALevelGoesBackToTheMenu()
    {
        Game.StartLevel();
        Game.GC.puntos = 300;
        // One frame of Cancel in a level loads the menu, sets EscenaActual to 0 and saves the 300
        // points as the record. The axis is cleared straight away because the menu also reads
        // Cancel.
        Input.SetAxis("Cancel", 1);
        Engine.Frame();
        Input.SetAxis("Cancel", 0);
        Assert.Equal("Menu", Engine.sceneName);
        Assert.Equal(0, Game.GC.EscenaActual);
        Assert.Equal(300, Game.GC.savingData.record);
        Program.Run("Menu onVRClick");
        Assert.Equal("Play", Game.Get<Text>("TextJugar").text);
    }

    [Fact]
    public void Job19_VRRigFollowsTheHeadAndTheDevice()
    {
        // In VR mode no joystick is shown, and after 0.2 seconds the cardboard device is loaded
        // and enabled. The rig follows Head while the player lives and VistaAereaMuerto after
        // death. backMainMenu unloads the device, leaving an empty name with VR disabled, and sets
        // the camera's field of view to 60.
        Game.StartLevel(vr: true);
        Assert.False(GameObject.Find("VirtualJoystick") != null);
        Engine.Run(0.2f);
        Assert.Equal("cardboard", VRSettings.loadedDeviceName);
        Assert.True(VRSettings.enabled);
        Transform rig = GameObject.Find("VR_System").transform;
        Assert.Equal(GameObject.Find("Head").transform.position, rig.position);
        Game.Player.Matar();
        Engine.Frame();
        Assert.Equal(GameObject.Find("VistaAereaMuerto").transform.position, rig.position);
        Game.Level.backMainMenu();
        Engine.Run(0.2f);
        Assert.Equal("", VRSettings.loadedDeviceName);
        Assert.False(VRSettings.enabled);
        Assert.Equal(60f, GameObject.Find("Camara").GetComponent<Camera>().fieldOfView);
    }

    [Fact]
    public void Job20_MobileControlRigShowsControlsAndMakesAnEventSystem()
    {
        Game.StartLevel();
        Assert.NotNull(Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>());
        Assert.NotNull(GameObject.Find("VirtualJoystick/Horizontal"));
    }

    [Fact]
    public void Job21_DemoTextInEnglishSizedByScreen()
    {
        Game.StartLevel();
        // The demo canvas is reached through the LevelController object and switched on by hand.
        // Its font size is Screen.width / 25 in integer division, so a width of 1920 gives 76.
        GameObject.Find("*** LevelController ***").GetComponent<LevelController>().DemoCanvas.SetActive(true);
        Engine.Frame();
        Text texto = Game.Get<Text>("DemoCanvas/TextoDemo");
        Assert.StartsWith("To play second level", texto.text);
        Assert.Equal(Screen.width / 25, texto.fontSize);
    }

    [Fact]
    public void Job22_SparkleRemovesItselfAfterItsDelay()
    {
        Game.StartLevel();
        // A sparkle made from the first coin prefab's Chirivitas lasts about one second: it is
        // present at 0.9 and gone by 1.1. The bool checks use Unity's conversion, which is false
        // for a destroyed object.
        GameObject sparkle = Object.Instantiate(Game.Level.ItemPuntosPrefab[0].GetComponent<Item>().Chirivitas);
        Engine.Run(0.9f);
        Assert.True(sparkle);
        Engine.Run(0.2f);
        Assert.False(sparkle);
    }
}
