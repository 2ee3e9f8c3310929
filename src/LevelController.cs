/*
 * Runs one level: it sets difficulty from the scene number, drains oxygen, turns the view from
 * joystick or mouse input when VR is off, and keeps score and lives. Two self-restarting
 * coroutines spawn enemies and drop items onto tagged spawn points, and SpawnItemOcupados records
 * which points hold an item. Once Despegar sets despega, the ship rises, oxygen stops draining and
 * enemy spawning ends; above height 100 the record is saved and the next screen chosen. Shared
 * game state lives in GameController.instancia.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class LevelController : MonoBehaviour {

	[Header("Enlace a objetos")]
	public Text debugText;
	public GameObject VirtualJoystick;
	public Player ScriptPlayer;
	public TipoEnemigos enemigoEstaPantalla;
	public GameObject Arma;
	public Transform VR_System;
	private Vector3 newVRRot;
	public Transform NavePack;
	public Transform ItemPack;
	public ParticleSystem propulsorNave;
	public AudioClip VidaExtraSound;

	[Header("Marcadores UI")]
	public string debug = string.Empty;
	public Text puntuacionGUI;
	public Image[] vidasUI = new Image[3];
	[Range(0, 100)] public float oxigeno = 100f;
	[Range(0, 100)] public float PercentCaeO2 = 0;
	public float duracionO2 = 60f;
	public Image rellenoO2;
	[Range(0, 100)] public float JetpacFuel = 100f;
	[Range(0, 100)] public float PercentCaeJetpac = 0;
	public float duracionFuel = 60f;
	public Image rellenoFuelL;
	public Image rellenoFuelR;
	public Texture[] ArmaDisplay = new Texture[4];
	public Image UICarga;
	public Sprite UIFuel;
	public Sprite UINaveMedia;
	public Sprite UINaveAlta;
	public Sprite UIVacio;
	public Sprite UIVida;
	public Image GameOverImage;
	public GameObject DemoCanvas;

	[Header("Items")]
	public GameObject[] PiezasNavePrefabs = new GameObject[3];
	public GameObject[] PiezasInstancias = new GameObject[3];
	public GameObject[] ItemPuntosPrefab = new GameObject[4];
	public GameObject BombonaPrefab;
	public GameObject ShipFuelPrefab;
	public GameObject JetpacFuelPrefab;
	public GameObject GunBatteryPrefab;
	public float PausaEntreItems = 5f;
	public float velocidadCaidaItems = 2f;
	public bool hayOxigeno;
	public bool hayJetpacFuel;
	public bool hayShipFuel;
    public bool llevaBarrilFuel = false;
	public int ShipFuelCount = 0;
	public bool yaHaSalidoGunBattery;
	public int puntosParaBaterias = 1000;
	public int puntosParaVidaExtra = 5000;
	public int puntosInicio;

	[Header("Configuración del Escenario")]
	public SceneSettings sceneSettings;

	[Header("Piezas de la nave")]
	public bool llevaPiezaNave1 = false;
	public bool llevaPiezaNave2 = false;
	public int piezasPuestas = 0;

	//GunBtery Fuel Display
	public Material fuelIndicator;
	public Texture[] fuelDisplayTextures = new Texture[5];
	
	public bool despega = false;

	private int numSpawnItem;
	/// <summary>
	/// One slot per object tagged spawnItem, holding the item dropped there, or null when that
	/// point is free.
	/// </summary>
	private UnityEngine.Object[] SpawnItemOcupados;

	void Start () {
		//VR On-Off	
		if (GameController.instancia.savingData.OpcionVROn)
		{
			VirtualJoystick.SetActive(false);
			StartCoroutine(GameController.instancia.EnableVR());
		}
		else
		{
			VirtualJoystick.SetActive(true);
			StartCoroutine(GameController.instancia.DisableVR());
		}

		//Setting the level of difficulty
		if (GameController.instancia.EscenaActual > 1 && GameController.instancia.EscenaActual <= 4)
		{
			sceneSettings.cantidadEnemigos = 20;
			sceneSettings.velocidadEnemigos = 1;
			duracionO2 = 240f;
			duracionFuel = 120f;
		}
		if (GameController.instancia.EscenaActual > 4 && GameController.instancia.EscenaActual <= 8)
		{
			sceneSettings.cantidadEnemigos = 25;
			sceneSettings.velocidadEnemigos = 1.5f;
			duracionO2 = 220f;
			duracionFuel = 110f;
		}
		if (GameController.instancia.EscenaActual > 8 && GameController.instancia.EscenaActual <= 12)
		{
			sceneSettings.cantidadEnemigos = 30;
			sceneSettings.velocidadEnemigos = 2;
			duracionO2 = 200f;
			duracionFuel = 100f;
		}

		// Score at level start, so the gun battery drop depends only on points earned in this
		// level.
		puntosInicio = GameController.instancia.puntos;
		
		Arma.GetComponent<SkinnedMeshRenderer>().materials[2].mainTexture = ArmaDisplay[GameController.instancia.nivelGunBattery];

		UpdateFuelIndicator();

		StartCoroutine(InstanciaEnemigo());
	
		numSpawnItem = GameObject.FindGameObjectsWithTag("spawnItem").Length;
		SpawnItemOcupados = new UnityEngine.Object[numSpawnItem];
		for (int i = 0; i<numSpawnItem; i++)
		{
			SpawnItemOcupados[i] = null;
		}
		StartCoroutine(SacaItems());

		NavePack.position = GameObject.Find("spawnShip0").transform.position;
		// Casts down from 100 units above the ship spawn and moves NavePack onto the terrain; with
		// several Terreno hits the last one in the array wins, and with none the spawn position
		// stays.
		RaycastHit[] hits = Physics.RaycastAll (new Vector3(NavePack.position.x, NavePack.position.y + 100F, NavePack.position.z), Vector3.down);
		foreach (RaycastHit hit in hits)
		{
			if (hit.transform.tag=="Terreno")
			{
				NavePack.position = hit.point;
			}
		}

		// The ship parts are parented to NavePack so they rise with it during takeoff.
		PiezasInstancias[0] = Instantiate(PiezasNavePrefabs[0], NavePack);
		PiezasInstancias[1] = Instantiate(PiezasNavePrefabs[1], NavePack);
		PiezasInstancias[2] = Instantiate(PiezasNavePrefabs[2], NavePack);

		updateVidasUI();
		puntuacionGUI.text = GameController.instancia.puntos.ToString();
	}

	void Update () {
		if (debug != string.Empty)
		{
			debugText.text = debug;
		}

		// Vida por falta de O2
		if (!despega)
		{
			// The Muerto check makes Matar run once instead of every frame while oxygen stays at
			// zero.
			if (oxigeno <= 0f)
			{
				if (!ScriptPlayer.Muerto)
				{
					ScriptPlayer.Matar();
				}
			}
			else
			{
				bajaO2();
				// Clearing RespiraLento the first time oxygen falls below 20 makes the breathing
				// sound change only once.
				if (ScriptPlayer.RespiraLento && oxigeno<20f)
				{
					ScriptPlayer.RespiraLento = false;
					ScriptPlayer.ActualizaSonidoRespiracion();
				}
			}
		}

		//VR
		if (GameController.instancia.savingData.OpcionVROn)
		{
			//El movimiento con joystick se hace con Cardboard.cs, fijado en NO Card, SI Head.
			//Los otros Scripts de la cámara VR son Fake, sin utilidad.
		}
		else
		{	//Movimiento con ratón, calculado en grados
			newVRRot = VR_System.transform.rotation.eulerAngles;
			// With the menu's Reverse Joystick option on, the vertical look counts reversed.
			float ejeVertical = (CrossPlatformInputManager.GetAxis("Vertical") + Input.GetAxis("Vertical")) * (GameController.instancia.savingData.OpcionJoystick ? -1 : 1);
			// Input is scaled to 90 degrees per second; full stick held for 0.5 s adds 45 degrees.
			newVRRot.x += ejeVertical * 90f * Time.deltaTime;
			newVRRot.y += (CrossPlatformInputManager.GetAxis("Horizontal") + Input.GetAxis("Horizontal")) * 90f * Time.deltaTime;

			//No puede girar más de 90º verticalmente
			if (ejeVertical > 0 && newVRRot.x > 90 && newVRRot.x < 270)
			{
				newVRRot.x = 90;
			}
			if (ejeVertical < 0 && newVRRot.x > 90 && newVRRot.x < 270)
			{
				newVRRot.x = 270;
			}
			
			VR_System.transform.rotation = Quaternion.Euler(newVRRot);
		}

		//Despegar
		if (despega)
		{
			// Rises 5 units per second, so climbing 100 units takes 20 seconds.
			NavePack.transform.Translate (0, 5 * Time.deltaTime, 0);
			
			// Once above 100 this block runs every frame, saving the record each time.
			if (NavePack.transform.position.y > 100)
			{
				saveRecord();

				//Mostramos pantalla no-free en la primera partida
				if (GameController.instancia.EscenaActual == 1)
				{
					VirtualJoystick.SetActive(false);
					if (GameController.instancia.savingData.OpcionVROn)
					{
						StartCoroutine(GameController.instancia.DisableVR());
					}
					DemoCanvas.SetActive(true);
				}

				//Si true significa que voy a Game Over y renderizó el canvas
				if (GameController.instancia.EscenaActual == 2 && GameObject.Find("DemoCanvas") == null)
				{
					VirtualJoystick.SetActive(false);
					if (GameController.instancia.savingData.OpcionVROn)
					{
						StartCoroutine(GameController.instancia.DisableVR());
					}
					GameController.instancia.EscenaActual = 0;
					GameController.instancia.ReloadScene();	
				}
			}
		}
	}

	//Click en el botón del Canvas Demo para jugar la segunda partida viendo un anuncio
	public void OnVervideoClic()
	{
        Debug.Log("OnVervideoClic");
		// A true result loads Planeta2 as scene 2; otherwise the game returns to scene 0.
		if (UnityAds.ShowRewardedAd())
		{
            Debug.Log("OnVervideoClic, UnityAds.ShowRewardedAd() = true, loadScene2");
			GameController.instancia.EscenaActual = 2;
			StartCoroutine(GameController.instancia.LoadSceneAfterAdsReward("Planeta2"));
		}
		else
		{
            Debug.Log("OnVervideoClic, UnityAds.ShowRewardedAd() = false, loadScene0");
			GameController.instancia.EscenaActual = 0;
			GameController.instancia.ReloadScene();
		}
	}

	/// <summary>
	/// Waits pausaEntreEnemigos, spawns an enemy of this scene's type while fewer Enemigo-tagged
	/// objects exist than cantidadEnemigos, then starts itself again. Once despega is true the
	/// chain stops.
	/// </summary>
	IEnumerator InstanciaEnemigo() {
		yield return new WaitForSeconds(sceneSettings.pausaEntreEnemigos);

		if (!despega)
		{
			//Solo instancia nuevo enemigo si hay pocos de un tipo
			if (GameObject.FindGameObjectsWithTag("Enemigo").Length < sceneSettings.cantidadEnemigos)
			{
				GameController.InstanciaEnemigo(enemigoEstaPantalla.ToString());
			}
			StartCoroutine(InstanciaEnemigo());
		}
	}

	public void bajaO2() {
		// Drains 100 points over duracionO2 seconds; with 240 s that is about 0.42 per second.
		this.oxigeno -= 100/duracionO2 * Time.deltaTime;
	}

	public void bajaJetpacFuel() {
		this.JetpacFuel -= 100/duracionFuel * Time.deltaTime;
	}

	void OnGUI () {
		// Bars are scaled vertically by the percentage, so oxygen at 50 shows a half-height fill.
		this.rellenoO2.rectTransform.localScale = new Vector3(1, oxigeno / 100, 1);
		this.rellenoFuelL.rectTransform.localScale = new Vector3(1, JetpacFuel / 100, 1);
		this.rellenoFuelR.rectTransform.localScale = new Vector3(1, JetpacFuel / 100, 1);
	}

	public void sumaPuntos(int cantidad) {
		GameController.instancia.puntos += cantidad;
		puntuacionGUI.text = GameController.instancia.puntos.ToString();

		// Dar vida extra cada puntosParaVidaExtra puntos y máximo tres vidas
		if (GameController.instancia.puntos >= puntosParaVidaExtra * GameController.instancia.vidaExtra)
		{
			GameController.instancia.vidaExtra ++;
			if (GameController.instancia.vidas<3)
			{
				GameController.instancia.vidas ++;
				updateVidasUI();
				ScriptPlayer.PlaySonidoFX(VidaExtraSound);
			}
		}
	}

	//Instanciar en el alcance del jugador en zonas predefinidas de la escena
	IEnumerator SacaItems() {
		bool spawnLibre = false;
		// Picks a random spawn point; if it is taken, nothing spawns this round and the coroutine
		// retries after one frame.
		int azar = UnityEngine.Random.Range(0, numSpawnItem);
		if (SpawnItemOcupados[azar] == null)
		{
			spawnLibre = true;
		}

		if (spawnLibre)
		{
			yield return new WaitForSeconds(PausaEntreItems);
			
			// The item appears 200 units above the chosen point, whose index refers to the same
			// position in the tagged-object array counted in Start.
			Vector3 posicionSalida = new Vector3 ( GameObject.FindGameObjectsWithTag("spawnItem")[azar].transform.position.x,
			                                      GameObject.FindGameObjectsWithTag("spawnItem")[azar].transform.position.y +200F,
			                                      GameObject.FindGameObjectsWithTag("spawnItem")[azar].transform.position.z);

			//Dependiendo de lo que buscamos en el momento, salen items más específicos
			if (piezasPuestas == 2 && ShipFuelCount < 4 && !hayShipFuel && !llevaBarrilFuel)
			{
				SpawnItemOcupados[azar] = Instantiate(ShipFuelPrefab, posicionSalida, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), ItemPack);
				hayShipFuel = true;
			}
			else if (oxigeno < PercentCaeO2 && !hayOxigeno)
			{
				SpawnItemOcupados[azar] = Instantiate(BombonaPrefab, posicionSalida, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), ItemPack);
				hayOxigeno = true;
			}
			else if (JetpacFuel < PercentCaeJetpac && !hayJetpacFuel)
			{
				SpawnItemOcupados[azar] = Instantiate(JetpacFuelPrefab, posicionSalida, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), ItemPack);
				hayJetpacFuel = true;
			}
			else if (GameController.instancia.nivelGunBattery < 4
			    && GameController.instancia.puntos >= puntosInicio + puntosParaBaterias && !yaHaSalidoGunBattery)
			{
				SpawnItemOcupados[azar] = Instantiate(GunBatteryPrefab, posicionSalida, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), ItemPack);
				yaHaSalidoGunBattery = true;
			}
			else
			{
				SpawnItemOcupados[azar] = Instantiate(ItemPuntosPrefab[UnityEngine.Random.Range(0,4)], posicionSalida, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), ItemPack);
			}
		}

		yield return null;

		//Temporizador.
		//Cuando no saquemos el barril, el temporizador saca items continuamente
		if (!(ShipFuelCount == 3 && piezasPuestas == 2 && llevaBarrilFuel))
		{
			StartCoroutine(SacaItems());
		}
	}

	//Libera la zona de Spawn del item, para que pueda salir otro item en cualquiera de las zonas.
	public void liberaSpawnZone(UnityEngine.Object item)
	{
		// Clears every slot holding item, making that spawn point available to SacaItems again.
		for (int i = 0; i<numSpawnItem; i++)
		{
			if (SpawnItemOcupados[i]==item)
			{
				if (SpawnItemOcupados[i] == BombonaPrefab)
				{
					hayOxigeno = false;
				}
				if (SpawnItemOcupados[i] == JetpacFuelPrefab)
				{
					hayJetpacFuel = false;
				}
				if (SpawnItemOcupados[i] == ShipFuelPrefab)
				{
					hayShipFuel = false;
				}
				SpawnItemOcupados[i] = null;
			}
		}
	}
	
	public void UpdateFuelIndicator (){
		// ShipFuelCount indexes five textures, so it must stay between 0 and 4.
		fuelIndicator.mainTexture = fuelDisplayTextures[ShipFuelCount];
	}
	
	public void UpdateUICarga (){
		// The barrel takes precedence over either ship part when choosing the cargo icon.
		if (llevaBarrilFuel)
		{
			UICarga.sprite = UIFuel;
		}
		else if (llevaPiezaNave1)
		{
			UICarga.sprite = UINaveMedia;
		}
		else if (llevaPiezaNave2)
		{
			UICarga.sprite = UINaveAlta;
		}
		else
		{
			UICarga.sprite = UIVacio;
		}
	}

	public void updateVidasUI()
	{
		// Each icon is full while lives exceed its index: with 2 lives the first two show UIVida
		// and the third UIVacio.
		if(GameController.instancia.vidas > 0)
		{
			vidasUI[0].sprite = UIVida;
		}
		else
		{
			vidasUI[0].sprite = UIVacio;
		}
		
		if(GameController.instancia.vidas > 1)
		{
			vidasUI[1].sprite = UIVida;
		}
		else
		{
			vidasUI[1].sprite = UIVacio;
		}
		
		if(GameController.instancia.vidas > 2)
		{
			vidasUI[2].sprite = UIVida;
		}
		else
		{
			vidasUI[2].sprite = UIVacio;
		}
	}
	
	public void Despegar ()
	{
		// Removing the player and setting despega hands control to the takeoff branch in Update.
		Destroy(GameObject.Find("Player"));
		ScriptPlayer.PuntoMira.enabled = false;
		NavePack.GetComponent<AudioSource>().Play();
		despega = true;
		propulsorNave.Play();
	}
	
	public IEnumerator GameOver ()
	{
		// After 5 seconds backMainMenu returns to scene 0, saving the record again on the way.
		GameOverImage.enabled = true;
		saveRecord();
		yield return new WaitForSeconds(5f);
		backMainMenu();
	}

	public void saveRecord ()
	{
		// The record is only replaced by a higher score, so it never goes down.
		if (GameController.instancia.puntos>GameController.instancia.savingData.record)
		{
			GameController.instancia.savingData.record= GameController.instancia.puntos;
		}
	}

	public void backMainMenu()
	{
		saveRecord();
		GameController.instancia.EscenaActual = 0;
		GameController.instancia.ReloadScene();	
	}

	public void PlaySonidoItem(AudioClip audioClip)
	{
		ScriptPlayer.PlaySonidoItem(audioClip);
	}
}
