// The example host's scene and prefab data, in code: what the engine would load from scene files.
// Art and sound are blank placeholders (an empty Sprite, Texture, Material or AudioClip with a name).
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Scenes
{
    /// <summary>The menu's mixer, so the host can show its levels.</summary>
    public static AudioMixer mixer;

    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        for (int n = 1; n <= 4; n++)
        {
            int planet = n;
            Engine.scenes["Planeta" + n] = () => Planeta(planet);
        }
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Named<T>(string name) where T : Object, new() { return new T { name = name }; }

    static Text NewText(string name, Transform parent) { return Obj(name, parent).AddComponent<Text>(); }

    static Image NewImage(string name, Transform parent, Sprite sprite = null)
    {
        Image image = Obj(name, parent).AddComponent<Image>();
        image.sprite = sprite ?? Named<Sprite>(name);
        return image;
    }

    static T Collider<T>(GameObject go, bool trigger) where T : Collider
    {
        T c = go.AddComponent<T>();
        c.isTrigger = trigger;
        return c;
    }

    static void Menu()
    {
        GameController gc = Obj("GameController").AddComponent<GameController>();
        gc.savingData = new SavingData();
        gc.playerSettings = new PlayerSettings();
        gc.laserSettings = new LaserSettings
        {
            pausaEntreDisparos = new[] { 0.5f, 0.4f, 0.3f, 0.25f, 0.2f },
            longitud = new[] { 2f, 2.5f, 3f, 3.5f, 4f },
            ancho = new[] { 0.05f, 0.06f, 0.07f, 0.08f, 0.1f },
            velocidad = new[] { 60f, 70f, 80f, 90f, 100f },
            alcance = new[] { 60f, 70f, 80f, 90f, 100f },
        };
        GameObject[] enemies = { Asteroide(), Pelos(), Nave(), Ovni() };
        for (int i = 0; i < 8; i++) gc.Enemigos[i] = enemies[i % 4];

        GameObject camara = Obj("Camara", null, 0, 20, 0);
        camara.AddComponent<Camera>();
        Animator anim = camara.AddComponent<Animator>();
        anim.defaultState = "Detenido";
        foreach (string state in new[] { "CamaraDerecha", "CamaraIzquierda", "CamaraArriba", "CamaraAbajo" }) anim.stateLengths[state] = 1;

        GameObject menuGo = Obj("Menu");
        MenuController menu = menuGo.AddComponent<MenuController>();
        menuGo.AddComponent<AudioSource>();
        Transform m = menuGo.transform;
        menu.Camara = camara.GetComponent<Camera>();
        menu.textJugar = NewText("TextJugar", m);
        menu.textOpciones = NewText("TextOpciones", m);
        menu.textTutorial = NewText("TextTutorial", m);
        menu.textTituloJugar = NewText("TextTituloJugar", m);
        menu.textFacil = NewText("TextFacil", m);
        menu.textMedio = NewText("TextMedio", m);
        menu.textDificil = NewText("TextDificil", m);
        menu.textVROption = NewText("TextVR", m);
        menu.textMusicOption = NewText("TextMusic", m);
        menu.textSFXOption = NewText("TextSFX", m);
        menu.textJoyOption = NewText("TextJoy", m);
        menu.textHowTo = NewText("TextHowTo", m);
        menu.textAbout = NewText("TextAbout", m);
        menu.textNext = NewText("TextNext", m);
        menu.textRecord = NewText("TextRecord", m);
        menu.levelLocked = Named<Sprite>("levelLocked");
        menu.playLocked = Named<Sprite>("playLocked");
        menu.audioMixer = mixer = Named<AudioMixer>("Mixer");
        menu.ClicSound = Named<AudioClip>("Clic");
        menu.ErrorSound = Named<AudioClip>("Error");
        menu.errorCanvas = Obj("ErrorCanvas");
        menu.textError = NewText("TextError", menu.errorCanvas.transform);
        menu.errorCanvas.SetActive(false);
        menu.demoCanvas = Obj("DemoCanvas");
        menu.textDemo = NewText("TextDemo", menu.demoCanvas.transform);
        menu.dontVR = NewImage("DontVR", m);
        menu.dontMusic = NewImage("DontMusic", m);
        menu.dontSFX = NewImage("DontSFX", m);
        menu.dontJoy = NewImage("DontJoy", m);
        for (int p = 2; p <= 4; p++) NewImage("Pantalla" + p, m);
        for (int p = 2; p <= 12; p++) NewImage("Play" + p, m);
    }

    static GameObject Enemy(string name)
    {
        GameObject go = Obj(name);
        go.tag = "Enemigo";
        go.AddComponent<AudioSource>();
        return go;
    }

    static GameObject Asteroide()
    {
        GameObject go = Enemy("Asteroide");
        Enemy_Asteroide e = go.AddComponent<Enemy_Asteroide>();
        Collider<SphereCollider>(go, true).radius = 1;
        e.AsteroidModel = Obj("AsteroidModel", go.transform);
        e.ExplosionParticle = Obj("ExplosionParticle", go.transform);
        e.ExplosionParticle.SetActive(false);
        e.ExplosionSound = Named<AudioClip>("Explosion");
        return Engine.MakePrefab(go);
    }

    static GameObject Pelos()
    {
        GameObject go = Enemy("Pelos");
        Enemy_Pelos e = go.AddComponent<Enemy_Pelos>();
        Collider<CapsuleCollider>(go, true).radius = 1;
        e.PelosModel = Obj("PelosModel", go.transform);
        e.ExplosionParticle = Obj("ExplosionParticle", go.transform);
        e.ExplosionParticle.SetActive(false);
        e.MuertoSound = Named<AudioClip>("Salpicadura");
        return Engine.MakePrefab(go);
    }

    static GameObject Nave()
    {
        GameObject go = Enemy("Nave");
        Enemy_Nave e = go.AddComponent<Enemy_Nave>();
        go.AddComponent<ParticleSystem>();
        go.AddComponent<MeshRenderer>();
        Collider<BoxCollider>(go, true).size = new Vector3(3, 1, 3);
        e.Propulsor = Obj("Propulsor", go.transform);
        e.ExplosionSound = Named<AudioClip>("Explosion");
        return Engine.MakePrefab(go);
    }

    static GameObject Ovni()
    {
        GameObject go = Enemy("Ovni");
        go.tag = "Untagged";
        Enemy_Ovni e = go.AddComponent<Enemy_Ovni>();
        go.AddComponent<ParticleSystem>();
        e.Model = Obj("Model", go.transform);
        e.Model.tag = "Enemigo";
        e.Model.AddComponent<MeshRenderer>();
        Collider<BoxCollider>(e.Model, true).size = new Vector3(4, 1, 4);
        e.ExplosionSound = Named<AudioClip>("Explosion");
        return Engine.MakePrefab(go);
    }

    static void Planeta(int n)
    {
        LevelController lc = Obj("*** LevelController ***").AddComponent<LevelController>();
        lc.enemigoEstaPantalla = (TipoEnemigos)(n - 1);
        lc.sceneSettings = new SceneSettings { pausaEntreEnemigos = 2, cantidadEnemigos = 10, velocidadEnemigos = 1, gravedad = 1 };
        lc.duracionO2 = 300;
        lc.duracionFuel = 150;
        lc.PercentCaeO2 = 40;
        lc.PercentCaeJetpac = 40;
        lc.velocidadCaidaItems = 50;

        GameObject ground = Obj("Terreno", null, 0, -1, 0);
        ground.tag = "Terreno";
        Collider<BoxCollider>(ground, false).size = new Vector3(1600, 2, 1600);
        GameObject death = Obj("DeathZone", null, -40, 0, -40);
        death.tag = "DeathZone";
        Collider<BoxCollider>(death, false).size = new Vector3(6, 2, 6);

        Obj("spawnPlayer", null, 0, 1, 0);
        Obj("spawnShip0", null, 12, 1, 12);
        Obj("spawnShip1", null, 10, 1, 0);
        Obj("spawnShip2", null, -10, 1, 0);
        float[,] items = { { 6, 6 }, { -6, 6 }, { 6, -6 }, { -6, -6 } };
        for (int i = 0; i < 4; i++) Obj("spawnItem", null, items[i, 0], 0, items[i, 1]).tag = "spawnItem";

        Obj("Enemigos");
        lc.ItemPack = Obj("ItemPack").transform;
        GameObject nave = Obj("NavePack");
        nave.AddComponent<AudioSource>();
        lc.NavePack = nave.transform;
        lc.propulsorNave = Obj("PropulsorNave", nave.transform).AddComponent<ParticleSystem>();

        GameObject playerGo = Obj("Player");
        playerGo.tag = "Player";
        Player player = playerGo.AddComponent<Player>();
        playerGo.AddComponent<Animator>().floats["Curva_VelocidadAvance"] = 1;
        playerGo.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        for (int i = 0; i < 3; i++) playerGo.AddComponent<AudioSource>();
        Transform casco = Obj("Casco", Obj("Meshes", playerGo.transform).transform).transform;
        Obj("Casco", casco).layer = LayerMask.NameToLayer("Casco");
        Obj("Visera", casco).layer = LayerMask.NameToLayer("Casco");
        player.GunPoint = Obj("GunPoint", playerGo.transform, 0.3f, 1.4f, 0.5f).transform;
        GameObject jetpack = Obj("Jetpack", playerGo.transform, 0, 1, -0.4f);
        player.Propulsor = jetpack.AddComponent<ParticleSystem>();
        jetpack.AddComponent<AudioSource>();
        Transform head = Obj("Head", playerGo.transform, 0, 1.7f, 0).transform;
        lc.Arma = Obj("Arma", playerGo.transform);
        lc.Arma.AddComponent<SkinnedMeshRenderer>().materials = new[] { Named<Material>("Arma0"), Named<Material>("Arma1"), Named<Material>("ArmaDisplay") };
        player.MuerteSound = Named<AudioClip>("Muerte");
        player.RespiracionLentaSound = Named<AudioClip>("RespiracionLenta");
        player.RespiracionRapidaSound = Named<AudioClip>("RespiracionRapida");
        player.Laser = Laser();
        lc.ScriptPlayer = player;

        GameObject rig = Obj("VR_System");
        VR_Controller vr = rig.AddComponent<VR_Controller>();
        GameObject camara = Obj("Camara", rig.transform);
        camara.AddComponent<Camera>();
        lc.VR_System = rig.transform;
        vr.Player = playerGo;
        vr.ScriptPlayer = player;
        vr.VRHead = head;
        vr.camara = camara.transform;
        vr.VistaAereaPivotMuerto = Obj("VistaAereaPivotMuerto", playerGo.transform).transform;
        vr.VistaAereaMuerto = Obj("VistaAereaMuerto", vr.VistaAereaPivotMuerto, 0, 15, -15).transform;
        vr.VistaAereaPivotDespega = Obj("VistaAereaPivotDespega", nave.transform).transform;
        vr.VistaAereaDespega = Obj("VistaAereaDespega", vr.VistaAereaPivotDespega, 0, 30, -30).transform;

        Transform ui = Obj("Canvas").transform;
        lc.debugText = NewText("DebugText", ui);
        lc.puntuacionGUI = NewText("Puntuacion", ui);
        lc.UIVida = Named<Sprite>("UIVida");
        lc.UIVacio = Named<Sprite>("UIVacio");
        lc.UIFuel = Named<Sprite>("UIFuel");
        lc.UINaveMedia = Named<Sprite>("UINaveMedia");
        lc.UINaveAlta = Named<Sprite>("UINaveAlta");
        for (int i = 0; i < 3; i++) lc.vidasUI[i] = NewImage("Vida" + (i + 1), ui, lc.UIVida);
        lc.rellenoO2 = NewImage("RellenoO2", ui);
        lc.rellenoFuelL = NewImage("RellenoFuelL", ui);
        lc.rellenoFuelR = NewImage("RellenoFuelR", ui);
        lc.UICarga = NewImage("UICarga", ui, lc.UIVacio);
        lc.GameOverImage = NewImage("GameOver", ui);
        lc.GameOverImage.enabled = false;
        player.PuntoMira = NewImage("PuntoMira", ui);

        lc.VirtualJoystick = Obj("VirtualJoystick");
        lc.VirtualJoystick.AddComponent<MobileControlRig>();
        Obj("Horizontal", lc.VirtualJoystick.transform).AddComponent<InputAxisScrollbar>().axis = "Horizontal";
        Obj("Vertical", lc.VirtualJoystick.transform).AddComponent<InputAxisScrollbar>().axis = "Vertical";

        lc.DemoCanvas = Obj("DemoCanvas");
        DemoText demo = lc.DemoCanvas.AddComponent<DemoText>();
        demo.texto = NewText("TextoDemo", lc.DemoCanvas.transform);
        demo.texto.text = "Para jugar el segundo nivel en la version Demo, mira el siguiente video sin saltarlo. Necesitas conexion a Internet.";
        demo.buttonTexto = NewText("TextoBoton", lc.DemoCanvas.transform);
        demo.buttonTexto.text = "Video";
        lc.DemoCanvas.SetActive(false);

        lc.VidaExtraSound = Named<AudioClip>("VidaExtra");
        lc.ArmaDisplay = new Texture[5];
        lc.fuelDisplayTextures = new Texture[5];
        for (int i = 0; i < 5; i++)
        {
            lc.ArmaDisplay[i] = Named<Texture>("ArmaDisplay" + i);
            lc.fuelDisplayTextures[i] = Named<Texture>("Fuel" + i);
        }
        lc.fuelIndicator = Named<Material>("FuelIndicator");

        float[] alturas = { 0, 2, 4 };
        for (int i = 0; i < 3; i++) lc.PiezasNavePrefabs[i] = ShipPart(i, alturas[i]);
        GameObject chirivitas = Obj("Chirivitas");
        chirivitas.AddComponent<DestroyAfter>().delay = 1;
        Engine.MakePrefab(chirivitas);
        for (int i = 0; i < 4; i++) lc.ItemPuntosPrefab[i] = ItemPrefab("Moneda" + (i + 1), TipoItem.Moneda, chirivitas);
        lc.BombonaPrefab = ItemPrefab("Bombona", TipoItem.BombonaO2, chirivitas);
        lc.ShipFuelPrefab = ItemPrefab("BarrilFuel", TipoItem.BarrilFuel, chirivitas);
        lc.JetpacFuelPrefab = ItemPrefab("JetpacFuel", TipoItem.JetPacFuel, chirivitas);
        lc.GunBatteryPrefab = ItemPrefab("GunBattery", TipoItem.GunBattery, chirivitas);
    }

    static GameObject ShipPart(int index, float altura)
    {
        GameObject go = Obj("ShipPart" + index);
        PiezaNave pieza = go.AddComponent<PiezaNave>();
        pieza.PiezaIndex = index;
        pieza.AlturaPieza = altura;
        pieza.itemClip = Named<AudioClip>("Pieza");
        go.AddComponent<ParticleSystem>();
        CapsuleCollider c = Collider<CapsuleCollider>(go, false);
        c.radius = 1;
        c.center = new Vector3(0, 1, 0);
        return Engine.MakePrefab(go);
    }

    static GameObject ItemPrefab(string name, TipoItem tipo, GameObject chirivitas)
    {
        GameObject go = Obj(name);
        go.tag = "Items";
        Item item = go.AddComponent<Item>();
        item.tipoItem = tipo;
        item.itemClip = Named<AudioClip>(name);
        item.Chirivitas = chirivitas;
        Collider<SphereCollider>(go, true);
        go.AddComponent<ParticleSystem>();
        return Engine.MakePrefab(go);
    }

    static GameObject Laser()
    {
        GameObject go = Obj("Laser");
        go.tag = "Laser";
        go.AddComponent<LaserBeam>();
        go.AddComponent<LineRenderer>();
        CapsuleCollider c = Collider<CapsuleCollider>(go, true);
        c.radius = 0.1f;
        c.direction = 2;
        return Engine.MakePrefab(go);
    }
}
