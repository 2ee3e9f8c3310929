/*
 * Drives the main menu scene: it localizes the UI, shows the saved options on screen, and moves
 * between sub-menus by playing camera animations. Start reads the option flags from
 * GameController.instancia.savingData and applies them to labels, overlay images and mixer
 * volumes, and the toggle handlers flip the same flags and repeat that work. The button handlers
 * set subMenu and play a camera animation. Update acts only while the camera animator rests in the
 * "Detenido" state, and turns an Escape request into the reverse animation or, on the main screen,
 * into saving and quitting. Starting a level goes through an ad and GameController's scene loader.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Audio;

public class MenuController : MonoBehaviour {

	[HeaderAttribute("Traducción del UI")]

	public LangSettings langText=new LangSettings();
	
	/// <summary>
	/// Each array holds the Spanish text at index 0 and the English text at index 1, matching the
	/// two values langID can take.
	/// </summary>
	public class LangSettings{
		public string[] txtJugar=new string[]{"Jugar","Play"};
		public string[] txtOpciones=new string[]{"Opciones","Options"};
		public string[] txtTutorial=new string[]{"Como Jugar","How To Play"};
		public string[] txtTituloJugar=new string[]{"Seleccione Nivel","Choose Level"};
		public string[] txtFacil=new string[]{"Facil","Easy"};
		public string[] txtMedio=new string[]{"Medio","Medium"};
		public string[] txtDificil=new string[]{"Dificil","Hard"};
		public string[] txtVROn=new string[]{"Realidad Virtual On","Virtual Reality On"};
		public string[] txtVROff=new string[]{"Realidad Virtual Off","Virtual Reality Off"};
		public string[] txtMusicOn=new string[]{"Musica On","Music On"};
		public string[] txtMusicOff=new string[]{"Musica Off","Music Off"};
		public string[] txtSFXOn=new string[]{"Efectos Sonido On","Sound Effects On"};
		public string[] txtSFXOff=new string[]{"Efectos Sonido Off","Sound Effects Off"};
		public string[] txtJoyOn=new string[]{"Invertir Joystick On","Reverse Joystick On"};
		public string[] txtJoyOff=new string[]{"Invertir Joystick Off","Reverse Joystick Off"};
		public string[] txtAbout=new string[]{"Desarrollado por Northwind Studio","Developed by Northwind Studio"};
		public string[] txtNext=new string[]{"Ya esta disponible la version completa","The full version is now available"};
		public string[] txtError=new string[]{"¡¡Necesitas conexion a Internet!!","You need Internet Connection!!"};
		public string[] txtDemo = new string[]{"Si te ha gustado la version Demo\n¡¡ Consigue la version completa !!\nMas escenas... mas enemigos... diferentes niveles de dificultad...","If you liked the Demo version\nGet the full version !!\nMore scenes ... more enemies ... different levels of difficulty ..."};
		public string[] txtHowTo=new string[]{"Como Jugar.\n1. Monta la nave\n2. Recoge barriles de Fuel\n3. Llevalos a la nave\n4. Escapa del planeta\n\n" +
											  "Ten cuidado con los enemigos, con el nivel de oxigeno y con el combustible del Jetpac. Coge las baterias para mejorar tu arma.\n\n" +
											  "Items por el color de su luz:\n- Blancos: Piezas de la nave\n- Rojos: Barriles de Fuel\n- Verdes: Ayudas\n- Amarillos: Puntos","How to play."+
											  "\n1. Mount the ship\n2. Get Fuel barrels\n3. Put them in the ship\n4. Escape the planet\n\n" +
											  "Watch out for enemies, oxygen level and Jetpac fuel. Get the batteries to upgrade your weapon.\n\n" +
											  "Items by the color of the light:\n- White: Parts of the ship\n- Red: Fuel Barrels\n- Green: Helps\n- Yellow: Points"};
	}
		
	/// <summary>
	/// 0 selects Spanish and 1 selects English; Start sets it once from the device language.
	/// </summary>
	int langID=0;
	public Camera Camara;
	public Text textJugar;
	public Text textOpciones;
	public Text textTutorial;
	public Text textTituloJugar;
	public Text textFacil;
	public Text textMedio;
	public Text textDificil;
	public Text textVROption;
	public Text textMusicOption;
	public Text textSFXOption;
	public Text textJoyOption;
	public Text textHowTo;
	public Text textAbout;
	public Text textNext;
	public Text textError;
	public Text textRecord;
	public Text textDemo;
	public Sprite levelLocked;
	public Sprite playLocked;
	public AudioMixer audioMixer;
	public AudioClip ClicSound;
	public AudioClip ErrorSound;
	public GameObject errorCanvas;
	public GameObject demoCanvas;
	public Image dontVR;
	public Image dontMusic;
	public Image dontSFX;
	public Image dontJoy;

	private Animator AnimCamera;
	private Vector3 CameraInitPos;
	private AudioSource audioSource;
	/// <summary>
	/// Holds the sub-menu the camera is showing ("Main", "Jugar", "Opciones", "Creditos" or
	/// "Tutorial"); Update uses it to pick the animation that returns to the main view.
	/// </summary>
	private string subMenu="Main";
	/// <summary>
	/// Set by the Cancel axis or by onScapeButton. Update reads it only on frames when the camera
	/// is idle, so a request from onScapeButton made mid-animation waits until the animation ends.
	/// </summary>
	private bool scapeButton=false;

	void Start () {

		// Any system language other than Spanish falls back to English.
		if(Application.systemLanguage != SystemLanguage.Spanish){
			langID=1;
		}


		StartCoroutine(GameController.instancia.DisableVR());

		AnimCamera=Camara.GetComponent<Animator>();
		audioSource=GetComponent<AudioSource>();
		CameraInitPos=new Vector3(0,20,0);

		textJugar.text=langText.txtJugar[langID];
		textOpciones.text=langText.txtOpciones[langID];
		textTutorial.text=langText.txtTutorial[langID];
		textTituloJugar.text=langText.txtTituloJugar[langID];
		textFacil.text=langText.txtFacil[langID];
		textMedio.text=langText.txtMedio[langID];
		textDificil.text=langText.txtDificil[langID];
		textHowTo.text=langText.txtHowTo[langID];
		textAbout.text=langText.txtAbout[langID];
		textNext.text=langText.txtNext[langID];
		textError.text=langText.txtError[langID];
		textDemo.text=langText.txtDemo[langID];
		// Scales the demo text with screen width; for example, a 1920-pixel-wide screen gives size
		// 48.
		textDemo.fontSize=Screen.width/40;

		// Pads the record to eight digits, so 1234 shows as "Record: 00001234".
		textRecord.text="Record: "+GameController.instancia.savingData.record.ToString().PadLeft(8,'0');


		// The enabled "dont" image marks an option as off; on shows green text and off shows red
		// text.
		if(GameController.instancia.savingData.OpcionVROn){
			dontVR.enabled=false;
			textVROption.text=langText.txtVROn[langID];
			textVROption.color=new Color(0,1,0.21f);
		}else{
			dontVR.enabled=true;
			textVROption.text=langText.txtVROff[langID];
			textVROption.color=new Color(1,0,0);
		}

		if(GameController.instancia.savingData.OpcionMusicOn){
			dontMusic.enabled=false;
			textMusicOption.text=langText.txtMusicOn[langID];
			textMusicOption.color=new Color(0,1,0.21f);
			// -4 dB is the audible level, and -80 dB is the mixer's floor, which silences the
			// group. The exposed parameter names must match those in the AudioMixer asset.
			audioMixer.SetFloat("MusicVolumen",-4f);
		}else{
			dontMusic.enabled=true;
			textMusicOption.text=langText.txtMusicOff[langID];
			textMusicOption.color=new Color(1,0,0);
			audioMixer.SetFloat("MusicVolumen",-80f);
		}

		if(GameController.instancia.savingData.OpcionSFXOn){
			dontSFX.enabled=false;
			textSFXOption.text=langText.txtSFXOn[langID];
			textSFXOption.color=new Color(0,1,0.21f);
			audioMixer.SetFloat("SFXVolumen",-4f);
		}else{
			dontSFX.enabled=true;
			textSFXOption.text=langText.txtSFXOff[langID];
			textSFXOption.color=new Color(1,0,0);
			audioMixer.SetFloat("SFXVolumen",-80f);
		}
		
		if(GameController.instancia.savingData.OpcionJoystick){
			dontJoy.enabled=false;
			textJoyOption.text=langText.txtJoyOn[langID];
			textJoyOption.color=new Color(0,1,0.21f);
		}else{
			dontJoy.enabled=true;
			textJoyOption.text=langText.txtJoyOff[langID];
			textJoyOption.color=new Color(1,0,0);
		}


		// Level screens 2 to 4 and play buttons 2 to 12 get the locked sprites. GameObject.Find
		// returns null for a missing name, so each of these objects must exist in the scene or
		// Start throws here.
		for(int p=2;p<=4;p++){
			GameObject.Find("Pantalla"+p).GetComponent<Image>().sprite=levelLocked;
		}

		for(int p=2;p<=12;p++){
			GameObject.Find("Play"+p).GetComponent<Image>().sprite=playLocked;
		}


		// The demo canvas opens on every start; OnDemoCloseButtonClick hides it.
		demoCanvas.SetActive(true);
	}
	
	void Update () {

		// Menu input is handled only while the menu scene is current and the camera animation has
		// stopped, so the Cancel axis is not polled during transitions.
		if (GameController.instancia.EscenaActual == 0) {

			if (AnimCamera.GetCurrentAnimatorStateInfo (0).IsName ("Detenido")) {

				if (Input.GetAxis ("Cancel") > 0) {
					scapeButton = true;
				}

				if (subMenu == "Main") {
					// Re-pins the camera to its starting pose on every idle frame in the main
					// view.
					Camara.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
					Camara.transform.position = CameraInitPos;
					if (scapeButton == true) {
						GameController.instancia.saveData ();
						Application.Quit ();
					}
				}

				// Each return animation reverses the one that opened the sub-menu: Jugar opens
				// with CamaraDerecha and closes with CamaraIzquierda, and the other three follow
				// the same pattern.
				if (subMenu == "Jugar" && scapeButton == true) {
					subMenu = "Main";
					AnimCamera.Play ("CamaraIzquierda");
					ClicPlay ();
				}

				if (subMenu == "Opciones" && scapeButton == true) {
					subMenu = "Main";
					AnimCamera.Play ("CamaraAbajo");
					ClicPlay ();
				}

				if (subMenu == "Creditos" && scapeButton == true) {
					subMenu = "Main";
					AnimCamera.Play ("CamaraArriba");
					ClicPlay ();
				}

				if (subMenu == "Tutorial" && scapeButton == true) {
					subMenu = "Main";
					AnimCamera.Play ("CamaraDerecha");
					ClicPlay ();
				}

				// Clears the request after one idle frame, whether or not any branch used it.
				scapeButton = false;
			}
		}

	}


	public void onScapeButton(){
		scapeButton=true;
	}


	public void onJugarClick(){
		AnimCamera.Play("CamaraDerecha");
		subMenu="Jugar";
		ClicPlay();
	}

	/// <summary>
	/// sceneNum must not exceed savingData.levels; for example, with levels 1, sceneNum 2 plays the
	/// error sound. Lives, points, extra life and gun level are reset first. Only scene 1 leads to
	/// a load, and any other unlocked scene plays the error sound.
	/// </summary>
	public void onSceneClick(int sceneNum){
		if (GameController.instancia.savingData.levels >= sceneNum){
			GameController.instancia.vidas = 3;
			GameController.instancia.puntos = 0;
			GameController.instancia.vidaExtra = 1;
			GameController.instancia.nivelGunBattery = 0;
			if (sceneNum == 1) {
				// The level loads only when UnityAds.ShowAd returns true. Otherwise the error
				// canvas appears for two seconds and EscenaActual stays 0.
				if (UnityAds.ShowAd ()) {
					GameController.instancia.EscenaActual = 1;
					StartCoroutine (GameController.instancia.LoadSceneAfterAds ("Planeta1"));
				} else {
					StartCoroutine (showErrorCanvas ());
					GameController.instancia.EscenaActual = 0;
				}
			} else {
				audioSource.clip = ErrorSound;
				audioSource.Play ();
			}
		}else{
			audioSource.clip = ErrorSound;
			audioSource.Play ();
		}
	}

	public void onOpcionesClick(){
		AnimCamera.Play("CamaraArriba");
		subMenu="Opciones";
		ClicPlay();
	}
	
	/// <summary>
	/// Flips the stored flag and redraws the option the same way Start does. Nothing is written to
	/// storage here; saveData runs when Escape is pressed on the main view.
	/// </summary>
	public void onVRClick(){
		GameController.instancia.savingData.OpcionVROn=!GameController.instancia.savingData.OpcionVROn;
		
		if(GameController.instancia.savingData.OpcionVROn){
			dontVR.enabled=false;
			textVROption.text=langText.txtVROn[langID];
			textVROption.color=new Color(0,1,0.21f);
		}else{
			dontVR.enabled=true;
			textVROption.text=langText.txtVROff[langID];
			textVROption.color=new Color(1,0,0);
		}
		
		ClicPlay();
	}
	/// <summary>
	/// Works like onVRClick, and also moves the music mixer group between -4 dB and -80 dB.
	/// </summary>
	public void onMusicClick(){
		GameController.instancia.savingData.OpcionMusicOn=!GameController.instancia.savingData.OpcionMusicOn;

		if(GameController.instancia.savingData.OpcionMusicOn){
			dontMusic.enabled=false;
			textMusicOption.text=langText.txtMusicOn[langID];
			textMusicOption.color=new Color(0,1,0.21f);
			audioMixer.SetFloat("MusicVolumen",-4f);
		}else{
			dontMusic.enabled=true;
			textMusicOption.text=langText.txtMusicOff[langID];
			textMusicOption.color=new Color(1,0,0);
			audioMixer.SetFloat("MusicVolumen",-80f);
		}

		ClicPlay();
	}

	/// <summary>
	/// Follows the same pattern as onMusicClick, for the sound-effects mixer group.
	/// </summary>
	public void onSFXClick(){
		GameController.instancia.savingData.OpcionSFXOn=!GameController.instancia.savingData.OpcionSFXOn;
		
		if(GameController.instancia.savingData.OpcionSFXOn){
			dontSFX.enabled=false;
			textSFXOption.text=langText.txtSFXOn[langID];
			textSFXOption.color=new Color(0,1,0.21f);
			audioMixer.SetFloat("SFXVolumen",-4f);
		}else{
			dontSFX.enabled=true;
			textSFXOption.text=langText.txtSFXOff[langID];
			textSFXOption.color=new Color(1,0,0);
			audioMixer.SetFloat("SFXVolumen",-80f);
		}

		ClicPlay();
	}
	
	/// <summary>
	/// Follows the same pattern as onVRClick, for the reversed joystick option.
	/// </summary>
	public void onJoyClick(){
		GameController.instancia.savingData.OpcionJoystick=!GameController.instancia.savingData.OpcionJoystick;
		
		if(GameController.instancia.savingData.OpcionJoystick){
			dontJoy.enabled=false;
			textJoyOption.text=langText.txtJoyOn[langID];
			textJoyOption.color=new Color(0,1,0.21f);
		}else{
			dontJoy.enabled=true;
			textJoyOption.text=langText.txtJoyOff[langID];
			textJoyOption.color=new Color(1,0,0);
		}
		
		ClicPlay();
	}

	public void onCreditosClick(){
		AnimCamera.Play("CamaraAbajo");
		subMenu="Creditos";
		ClicPlay();
	}

	public void onTutorialClick(){
		AnimCamera.Play("CamaraIzquierda");
		subMenu="Tutorial";
		ClicPlay();
	}


	public void OnDemoCloseButtonClick () {
		demoCanvas.SetActive(false);
	}
	
	public void OnDemoGooglePlayClick () {
		Application.OpenURL("market://details?id=com.example.jetpacvrfull");
	}
	
	/// <summary>
	/// ClicSound and ErrorSound share one AudioSource, so playing either one cuts off whatever clip
	/// was sounding.
	/// </summary>
	public void ClicPlay(){
		audioSource.clip=ClicSound;
		audioSource.Play();
	}
	
	/// <summary>
	/// Shows the error canvas for two seconds, then hides it.
	/// </summary>
	IEnumerator showErrorCanvas(){
		errorCanvas.SetActive(true);
		yield return new WaitForSeconds(2);
		errorCanvas.SetActive(false);
	}
}
