/*
 * Checks level rules more closely, often by calling game methods directly rather than playing
 * through. Covered are difficulty bands by scene number, loading from a missing or broken save
 * file, which item the spawner picks by need, what each pickup does, coin expiry and the ship
 * build order. Also covered are take-off after level two, the grace period after respawn, and how
 * each enemy type attacks. Small helpers reload a scene by number, wait for and remove the next
 * spawned item, drop an item onto the player, and leave exactly one enemy of a chosen type.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Sets the scene number and reloads, then gives the reload two frames before returning
    /// Game.Level for that scene.
    /// </summary>
    static LevelController LoadScene(int escena)
    {
        Game.GC.EscenaActual = escena;
        Game.GC.ReloadScene();
        Engine.Frame();
        Engine.Frame();
        return Game.Level;
    }

    [Fact]
    public void DifficultyBandsFollowTheSceneNumber()
    {
        Game.StartLevel();
        Assert.Equal(1f, Game.Level.sceneSettings.velocidadEnemigos);
        Assert.Equal(300f, Game.Level.duracionO2);
        // Each tuple is scene, enemy count, enemy speed, oxygen seconds and jetpack fuel seconds.
        // Scene 4 gives 20, 1, 240 and 120; scenes 5 and 8 share 25, 1.5, 220 and 110; scene 12
        // gives 30, 2, 200 and 100. Each band removes 20 seconds of oxygen and 10 of fuel.
        foreach (var (escena, cantidad, velocidad, o2, fuel) in new[] { (4, 20, 1f, 240f, 120f), (5, 25, 1.5f, 220f, 110f), (8, 25, 1.5f, 220f, 110f), (12, 30, 2f, 200f, 100f) })
        {
            LevelController lc = LoadScene(escena);
            Assert.Equal(cantidad, lc.sceneSettings.cantidadEnemigos);
            Assert.Equal(velocidad, lc.sceneSettings.velocidadEnemigos);
            Assert.Equal(o2, lc.duracionO2);
            Assert.Equal(fuel, lc.duracionFuel);
        }
    }

    [Fact]
    public void LoadDataKeepsDefaultsOnAMissingOrBrokenFile()
    {
        Game.Start();
        Game.GC.savingData.record = 5;
        // Before any file is written here, loadData keeps the in-memory record of 5, and malformed
        // JSON keeps it too. A valid file holding only record replaces that field, giving 9.
        Game.GC.loadData();
        Assert.Equal(5, Game.GC.savingData.record);
        File.WriteAllText(Game.SaveFolder + "/savedata.dat", "{ not json");
        Game.GC.loadData();
        Assert.Equal(5, Game.GC.savingData.record);
        File.WriteAllText(Game.SaveFolder + "/savedata.dat", "{\"record\":9}");
        Game.GC.loadData();
        Assert.Equal(9, Game.GC.savingData.record);
    }

    /// <summary>
    /// Polls up to 600 frames for ItemPack to gain a child, takes the newest (last) child, destroys
    /// it and runs a frame before returning its name. If nothing spawns in time, the last existing
    /// child is taken instead; with no children at all, GetChild throws.
    /// </summary>
    static string NextItem(LevelController lc)
    {
        int before = lc.ItemPack.childCount;
        for (int i = 0; i < 600 && lc.ItemPack.childCount == before; i++) Engine.Frame();
        Transform item = lc.ItemPack.GetChild(lc.ItemPack.childCount - 1);
        Object.Destroy(item.gameObject);
        Engine.Frame();
        return item.name;
    }

    [Fact]
    public void SacaItemsChoosesByNeed()
    {
        Game.StartLevel();
        LevelController lc = Game.Level;
        // Setting the pause to 0.1 makes spawns quick. Each step changes one field and expects the
        // matching item next: two placed pieces bring a BarrilFuel, low oxygen a Bombona, low
        // jetpack fuel a JetpacFuel, and the battery score a GunBattery. After the battery, a coin
        // comes again.
        lc.PausaEntreItems = 0.1f;
        Assert.StartsWith("Moneda", NextItem(lc));
        lc.piezasPuestas = 2;
        Assert.Equal("BarrilFuel(Clone)", NextItem(lc));
        lc.oxigeno = 10;
        Assert.Equal("Bombona(Clone)", NextItem(lc));
        lc.JetpacFuel = 10;
        Assert.Equal("JetpacFuel(Clone)", NextItem(lc));
        Game.GC.puntos = lc.puntosInicio + lc.puntosParaBaterias;
        Assert.Equal("GunBattery(Clone)", NextItem(lc));
        Assert.StartsWith("Moneda", NextItem(lc));
    }

    static Item Spawn(LevelController lc, GameObject prefab)
    {
        // The item is created one unit above the player under ItemPack. In the frame that follows
        // the player picks it up, so callers can check its effect straight away.
        Item item = Object.Instantiate(prefab, Game.Player.transform.position + new Vector3(0, 1, 0), Quaternion.identity, lc.ItemPack).GetComponent<Item>();
        Engine.Frame();
        return item;
    }

    [Fact]
    public void EachItemPickUpDoesItsWork()
    {
        Game.StartLevel();
        LevelController lc = Game.Level;
        // A Bombona refills oxygen from 10 to 100 and restores slow breathing, and JetpacFuel
        // refills the jetpack to 100. A GunBattery raises nivelGunBattery to 1 and shows
        // ArmaDisplay1. The ship fuel barrel sets llevaBarrilFuel and the UIFuel cargo icon.
        // ItemPack ends empty because every picked item is removed.
        lc.oxigeno = 10;
        Spawn(lc, lc.BombonaPrefab);
        Assert.Equal(100f, lc.oxigeno, 0);
        Assert.True(Game.Player.RespiraLento);
        lc.JetpacFuel = 10;
        Spawn(lc, lc.JetpacFuelPrefab);
        Assert.Equal(100f, lc.JetpacFuel);
        Spawn(lc, lc.GunBatteryPrefab);
        Assert.Equal(1, Game.GC.nivelGunBattery);
        Assert.Equal("ArmaDisplay1", lc.Arma.GetComponent<SkinnedMeshRenderer>().materials[2].mainTexture.name);
        Spawn(lc, lc.ShipFuelPrefab);
        Assert.True(lc.llevaBarrilFuel);
        Assert.Equal("UIFuel", lc.UICarga.sprite.name);
        Assert.Equal(200, Game.GC.puntos);
        Assert.Equal(0, lc.ItemPack.childCount);
    }

    [Fact]
    public void CoinsExpireAndFreeTheirSpawnPoint()
    {
        Game.StartLevel();
        LevelController lc = Game.Level;
        // With delayToDestroy at 1, the coin has shrunk by 1.5 seconds and is gone by 3. A ship
        // fuel barrel at the same spot still exists after 5 seconds.
        Item coin = Object.Instantiate(lc.ItemPuntosPrefab[0], new Vector3(50, 5, 50), Quaternion.identity, lc.ItemPack).GetComponent<Item>();
        coin.delayToDestroy = 1;
        Engine.Run(1.5f);
        Assert.True(coin.transform.localScale.x < 1);
        Engine.Run(1.5f);
        Assert.True(coin == null);
        Item barrel = Object.Instantiate(lc.ShipFuelPrefab, new Vector3(50, 5, 50), Quaternion.identity, lc.ItemPack).GetComponent<Item>();
        Engine.Run(5);
        Assert.True(barrel != null);
    }

    [Fact]
    public void ShipStagesNeedTheirOrder()
    {
        Game.StartLevel();
        LevelController lc = Game.Level;
        // Touching the base or Ship2 before Ship1 places nothing, and Ship1 keeps its particles
        // playing. Picking up Ship1 removes it and shows UINaveMedia. At the base its instance
        // lands at (12, 2.2, 12) with its collider off for about a second; touching it then counts
        // the piece. Ship2 shows UINaveAlta and lands two units higher, at y 4.2. A final touch
        // with no barrel adds no fuel, starts no take-off, and the score stays at 200.
        PiezaNave base0 = GameObject.Find("Ship0").GetComponent<PiezaNave>();
        PiezaNave part2 = GameObject.Find("Ship2").GetComponent<PiezaNave>();
        base0.playerCollision();
        part2.playerCollision();
        Assert.Equal(0, lc.piezasPuestas);
        Assert.False(lc.llevaPiezaNave2);
        Assert.True(GameObject.Find("Ship1").GetComponent<ParticleSystem>().isPlaying);
        GameObject.Find("Ship1").GetComponent<PiezaNave>().playerCollision();
        Assert.False(GameObject.Find("Ship1") != null);
        Assert.Equal("UINaveMedia", lc.UICarga.sprite.name);
        base0.playerCollision();
        Assert.Equal(new Vector3(12, 2.2f, 12), lc.PiezasInstancias[1].transform.position);
        Assert.False(lc.PiezasInstancias[1].GetComponent<CapsuleCollider>().enabled);
        Engine.Run(1.1f);
        Assert.True(lc.PiezasInstancias[1].GetComponent<CapsuleCollider>().enabled);
        lc.PiezasInstancias[1].GetComponent<PiezaNave>().playerCollision();
        Assert.Equal(1, lc.piezasPuestas);
        part2.playerCollision();
        Assert.Equal("UINaveAlta", lc.UICarga.sprite.name);
        base0.playerCollision();
        Assert.Equal(2, lc.piezasPuestas);
        Assert.Equal(new Vector3(12, 4.2f, 12), lc.PiezasInstancias[2].transform.position);
        base0.playerCollision();
        Assert.Equal(0, lc.ShipFuelCount);
        Assert.False(lc.despega);
        Assert.Equal(200, Game.GC.puntos);
    }

    [Fact]
    public void TakeOffAfterLevelTwoGoesToTheMenu()
    {
        Game.StartLevel();
        // Taking off from scene 2 ends in the menu within 21 seconds with EscenaActual 0, where
        // level one shows the demo canvas instead.
        LevelController lc = LoadScene(2);
        lc.Despegar();
        Engine.Run(21);
        Assert.Equal("Menu", Engine.sceneName);
        Assert.Equal(0, Game.GC.EscenaActual);
    }

    [Fact]
    public void MatarIgnoresKillsForThreeSecondsOfLife()
    {
        // Two kills in a row cost only one life. After the 4.1-second respawn a kill is ignored;
        // three seconds later a kill lands, leaving one life and the third icon UIVacio.
        Game.StartLevel();
        Game.Player.Matar();
        Game.Player.Matar();
        Assert.Equal(2, Game.GC.vidas);
        Engine.Run(4.1f);
        Game.Player.Matar();
        Assert.False(Game.Player.Muerto);
        Engine.Run(3);
        Game.Player.Matar();
        Assert.True(Game.Player.Muerto);
        Assert.Equal(1, Game.GC.vidas);
        Assert.Equal("UIVacio", Game.Level.vidasUI[2].sprite.name);
    }

    /// <summary>
    /// Stops the spawner with a 1000-second pause, runs two seconds, destroys every enemy, then
    /// creates one of the given type. Single throws if any other enemy is still present after the
    /// frame.
    /// </summary>
    static GameObject Enemy(string type)
    {
        Game.Level.sceneSettings.pausaEntreEnemigos = 1000;
        Engine.Run(2);
        foreach (GameObject e in Game.Enemies()) Object.Destroy(e);
        GameController.InstanciaEnemigo(type);
        Engine.Frame();
        return Game.Enemies().Single();
    }

    [Fact]
    public void AsteroidBlastKillsWithinItsRadius()
    {
        Game.StartLevel();
        GameObject asteroid = Enemy("Asteroide");
        // The blast reach grows with the asteroid's scale. Placed escala + 4 units to the side and
        // 2·escala - 0.5 up, pointing down, it plays its sound without killing; for escala 3 that
        // is 7 to the side and 5.5 up. Placed 2 units to the side and escala + 1 up, it kills
        // within 0.3 seconds and is destroyed about three seconds later.
        float escala = asteroid.transform.localScale.x;
        asteroid.transform.position = Game.Player.transform.position + new Vector3(escala + 4, 2 * escala - 0.5f, 0);
        asteroid.transform.rotation = Quaternion.Euler(90, 0, 0);
        Engine.Run(0.2f);
        Assert.False(Game.Player.Muerto);
        Assert.True(asteroid.GetComponent<AudioSource>().isPlaying);

        Engine.Run(3);
        asteroid = Enemy("Asteroide");
        asteroid.transform.position = Game.Player.transform.position + new Vector3(2, asteroid.transform.localScale.x + 1, 0);
        asteroid.transform.rotation = Quaternion.Euler(90, 0, 0);
        Engine.Run(0.3f);
        Assert.True(Game.Player.Muerto);
        Engine.Run(3.1f);
        Assert.True(asteroid == null);
    }

    [Fact]
    public void PelosBouncesOffTheGroundAndKillsOnContact()
    {
        Game.StartLevel();
        GameObject pelos = Enemy("Pelos");
        // Dropped from y 3 away from the player, a Pelos is still above the ground after a second
        // with caida under 0.5. Contact kills the player, and the Pelos stays alive with its
        // collider on.
        pelos.transform.position = new Vector3(100, 3, 100);
        Engine.Run(1);
        Assert.True(pelos.transform.position.y > 0);
        Assert.True(pelos.GetComponent<Enemy_Pelos>().caida < 0.5f);
        pelos.transform.position = Game.Player.transform.position + new Vector3(0, 1, 0);
        Engine.Frame();
        Assert.True(Game.Player.Muerto);
        Assert.True(pelos != null && pelos.GetComponent<CapsuleCollider>().enabled);
    }

    [Fact]
    public void NaveAndOvniHomeOnThePlayer()
    {
        Game.StartLevel();
        // A Nave appears more than 500 units out on x and closes over 5 units on the player in one
        // second; contact kills. An Ovni moved to (-200, 0.2, 200) turns within one frame, so its
        // old and new headings have a negative dot product, and its Model collider stays on.
        GameObject nave = Enemy("Nave");
        Assert.True(Mathf.Abs(nave.transform.position.x) > 500);
        float distance = Vector3.Distance(nave.transform.position, Game.Player.transform.position);
        Engine.Run(1);
        Assert.True(Vector3.Distance(nave.transform.position, Game.Player.transform.position) < distance - 5);
        nave.transform.position = Game.Player.transform.position + new Vector3(0, 1, 0);
        Engine.Frame();
        Assert.True(Game.Player.Muerto);

        GameObject ovni = Enemy("Ovni");
        Engine.Run(1);
        Vector3 heading = ovni.transform.forward;
        ovni.transform.position = new Vector3(-200, 0.2f, 200);
        Engine.Frame();
        Assert.True(Vector3.Dot(heading, ovni.transform.forward) < 0);
        Assert.True(ovni.GetComponent<Enemy_Ovni>().Model.GetComponent<BoxCollider>().enabled);
    }
}
