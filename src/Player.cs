/*
 * Controls the player character. Each frame it turns input and camera direction into a per-frame
 * displacement (Inercia) that CharacterController.Move applies, using walking, jetpack and gravity
 * values from GameController and LevelController. Firing runs one Disparar coroutine at a time,
 * and Matar and Resucitar handle death, lives and respawn with a short immunity window. Contacts
 * with ship pieces are passed to PiezaNave, and three AudioSources split breathing, item and
 * effect sounds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Player : MonoBehaviour {
	
	private LevelController levelController;
	
	[HeaderAttribute("Sonidos")]
	public bool RespiraLento=true;
	
	[HeaderAttribute("Enlaces Objetos")]
	public ParticleSystem Propulsor;
	public GameObject Laser;
	public Transform GunPoint;
	public Image PuntoMira;
	public bool enemigoEnMira=false;
	public bool Muerto=false;
	public AudioClip MuerteSound;
	public AudioClip RespiracionLentaSound;
	public AudioClip RespiracionRapidaSound;

	private AudioSource audioSourceRespiracion;
	private AudioSource audioSourceItems;
	private AudioSource audioSourceFX;
	private AudioSource PropulsorFX;
	
	private Transform camara;
	private Animator anim;
	private CharacterController charController;
	private Vector3 Inercia;
	private bool buttonClick=false;
	private bool disparando=false;
	private float pesoIK=0;
	/// <summary>
	/// Seconds since the last death, capped at 3. Matar acts only at 3 or more, and the counter
	/// advances only while the player is alive.
	/// </summary>
	private float waitToKillAgain=3;
	
	
	
	void Start () {
		
		levelController=GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
		
		PropulsorFX=Propulsor.GetComponent<AudioSource>();
		
		// Relies on component order: the first source plays breathing, the second items and the
		// third effects.
		audioSourceRespiracion=GetComponents<AudioSource>()[0];
		audioSourceItems=GetComponents<AudioSource>()[1];
		audioSourceFX=GetComponents<AudioSource>()[2];
		
		camara=GameObject.Find("Camara").transform;
		anim=GetComponent<Animator>();
		charController=GetComponent<CharacterController>();
		
		Respawn();
	}
	
	/// <summary>
	/// Moves to the spawnPlayer marker, then drops onto the terrain with the same downward raycast
	/// PiezaNave uses; the last "Terreno" hit returned wins.
	/// </summary>
	void Respawn(){
		transform.position=GameObject.Find("spawnPlayer").transform.position;
		
		RaycastHit[] allHits ;
		allHits = Physics.RaycastAll(new Vector3(transform.position.x,transform.position.y+100f,transform.position.z),Vector3.down);
		
		foreach(RaycastHit hitAux in allHits){
			if(hitAux.transform.tag == "Terreno"){
				transform.position=hitAux.point;
			}
		}
	}
	
	
	void Update () {
		
		buttonClick=false;
		// Mouse presses in the lower-left region (x up to 20% and y up to 33% of the screen) are
		// ignored; for example, on a 1920x1080 screen a press at (300, 200) does not count.
		if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("button") || Input.GetAxis("CustomButtonFly")>0 || (Input.GetMouseButton(0) && (Input.mousePosition.x>Screen.width*0.2f || Input.mousePosition.y>Screen.height*0.33f))){
			buttonClick=true;
		}

		// Cancel returns to the menu even while the player is dead.
		if(Input.GetAxis("Cancel")>0){
			levelController.backMainMenu();
		}
		
		if(Muerto==false){
			if(charController.isGrounded){
				
				anim.SetBool("Volar",false);
				
				if(buttonClick){
					
					anim.SetBool("Correr",true);
					// Inercia is already a per-frame distance, since it is scaled by
					// Time.deltaTime here and passed straight to Move.
					Inercia=camara.forward*anim.GetFloat("Curva_VelocidadAvance")*GameController.instancia.playerSettings.velocidadAndando*Time.deltaTime;
					
					// Pitches between 270 and 340 degrees mean the camera looks up by 20 to 90
					// degrees. In that case running also adds flight thrust and a gravity step
					// that cancels the one subtracted at the end of Update, without spending
					// jetpack fuel.
					if(camara.eulerAngles.x<340){
						if(camara.eulerAngles.x>270){
							Inercia+=camara.forward*GameController.instancia.playerSettings.velocidadVolando*Time.deltaTime;
							Inercia.y+=levelController.sceneSettings.gravedad*Time.deltaTime;
						}
					}
					
				}else{
					anim.SetBool("Correr",false);
					Inercia=Vector3.Lerp(Inercia,Vector3.zero,6*Time.deltaTime);
				}
				
				if(Propulsor.isPlaying){
					PropulsorFX.Stop();
					Propulsor.Stop();
				}
				
				
			}else{
				anim.SetBool("Correr",false);
				anim.SetBool("Volar",true);
				
				if(buttonClick){
					// In the air, thrust spends jetpack fuel and is refused when the fuel is at
					// zero.
					if(levelController.JetpacFuel>0){
						levelController.bajaJetpacFuel();
						Inercia+=camara.forward*GameController.instancia.playerSettings.velocidadVolando*Time.deltaTime;
						Inercia.y+=levelController.sceneSettings.gravedad*Time.deltaTime;
						if(!PropulsorFX.isPlaying){
							PropulsorFX.Play();
							Propulsor.Play();
						}
					}else{
						PropulsorFX.Stop();
						Propulsor.Stop();
					}
				}else{
					if(Propulsor.isPlaying){
						PropulsorFX.Stop();
						Propulsor.Stop();
					}
				}
			}
			
			if(Input.GetAxis("CustomButtonFire")>0 || enemigoEnMira==true){
				if(disparando==false){
					// Started by name so that Matar can stop it with StopCoroutine("Disparar");
					// the disparando flag keeps one shot cycle running at a time.
					StartCoroutine("Disparar");
					disparando=true;
				}
			}
			
			if(waitToKillAgain<3){
				waitToKillAgain+=Time.deltaTime;
			}
			
		}
		
		
		Inercia.y-=levelController.sceneSettings.gravedad*Time.deltaTime;
		// Clamps horizontal motion to one unit per frame on each axis. Vertical motion is held to
		// at most 1 up and, with positive gravity, at most gravedad down.
		Inercia.x=Mathf.Clamp(Inercia.x,-1f,1f);	
		Inercia.z=Mathf.Clamp(Inercia.z,-1f,1f);	
		
		if(levelController.sceneSettings.gravedad>0){
			Inercia.y=Mathf.Clamp(Inercia.y,-levelController.sceneSettings.gravedad,1f);	
		}else{
			Inercia.y=Mathf.Clamp(Inercia.y,-1f,1f);	
		}
		
		charController.Move(Inercia);
	}
	
	/// <summary>
	/// Spawns a laser, then waits the pause set for the current gun battery level before allowing
	/// the next shot.
	/// </summary>
	IEnumerator Disparar(){
		if(levelController.despega==false){
			Instantiate(Laser);
			yield return new WaitForSeconds(GameController.instancia.laserSettings.pausaEntreDisparos[GameController.instancia.nivelGunBattery]);
			enemigoEnMira=false;
			disparando=false;
		}
	}
	
	/// <summary>
	/// Death happens only while alive and at least 3 seconds after the last death. With vidas above
	/// 0 a life is spent and Resucitar follows, so a run starting with 3 lives ends on the fourth
	/// death, when GameOver starts.
	/// </summary>
	public void Matar(){
		if(Muerto==false && waitToKillAgain>=3){
			waitToKillAgain=0;

			Muerto=true;
			Inercia.z=0;
			Inercia.x=0;
			anim.SetBool("Muerto",true);
			Propulsor.Stop();
			PropulsorFX.Stop();
			audioSourceRespiracion.Stop();
			audioSourceRespiracion.clip=MuerteSound;
			audioSourceRespiracion.loop=false;
			audioSourceRespiracion.volume=0.5f;
			audioSourceRespiracion.pitch=1;
			audioSourceRespiracion.Play();
			GameObject.Find("Player/Meshes/Casco/Casco").layer=LayerMask.NameToLayer("Default");
			GameObject.Find("Player/Meshes/Casco/Visera").layer=LayerMask.NameToLayer("Default");
			PuntoMira.enabled=false;
			disparando=false;
			
			StopCoroutine("Disparar");
			
			if(GameController.instancia.vidas>0){
				GameController.instancia.vidas--;
				StartCoroutine(Resucitar());
			}else{
				StartCoroutine(levelController.GameOver());
			}
			
		}
	}
	
	/// <summary>
	/// Four seconds after death, restores control, oxygen and jetpack fuel at 100, slow breathing
	/// and the spawn position, and drops all accumulated motion.
	/// </summary>
	IEnumerator Resucitar(){	
		
		yield return new WaitForSeconds(4f);
		
		Muerto=false;
		
		levelController.updateVidasUI();
		
		GameObject.Find("Player/Meshes/Casco/Casco").layer=LayerMask.NameToLayer("Casco");
		GameObject.Find("Player/Meshes/Casco/Visera").layer=LayerMask.NameToLayer("Casco");
		PuntoMira.enabled=true;
		
		anim.SetBool("Muerto",false);
		anim.CrossFade("idle",0f);
		
		levelController.oxigeno=100;
		levelController.JetpacFuel=100;
		
		RespiraLento=true;
		ActualizaSonidoRespiracion();
		
		Respawn();
		
		Inercia=Vector3.zero;
	}
	
	public void ActualizaSonidoRespiracion(){
		audioSourceRespiracion.Stop();
		audioSourceRespiracion.loop=true;
		if(RespiraLento){
			audioSourceRespiracion.clip=RespiracionLentaSound;
			audioSourceRespiracion.volume=0.3f;
			audioSourceRespiracion.pitch=1;
		}else{
			audioSourceRespiracion.clip=RespiracionRapidaSound;
			audioSourceRespiracion.volume=0.5f;
			audioSourceRespiracion.pitch=1.03f;
		}
		audioSourceRespiracion.Play();
	}
	
	public void PlaySonidoItem(AudioClip audioClip){
		audioSourceItems.clip=audioClip;
		audioSourceItems.Play();
	}
	
	public void PlaySonidoFX(AudioClip audioClip){
		audioSourceFX.clip=audioClip;
		audioSourceFX.Play();
	}
	
	/// <summary>
	/// The left-hand IK weight ramps up while firing and down otherwise, at 4 per second, so a full
	/// blend takes 0.25 s. The hand aims at the point 100 units ahead of the screen centre.
	/// </summary>
	void OnAnimatorIK(){
		if(disparando){
			pesoIK+=Time.deltaTime*4;
		}else{
			pesoIK-=Time.deltaTime*4;
		}
		
		pesoIK=Mathf.Clamp(pesoIK,0,1);
		
		anim.SetIKPositionWeight(AvatarIKGoal.LeftHand,pesoIK);
		anim.SetIKRotationWeight(AvatarIKGoal.LeftHand,pesoIK);
		
		Vector3 auxRot=camara.rotation.eulerAngles;
		auxRot.z=-90;
		
		anim.SetIKPosition(AvatarIKGoal.LeftHand,camara.GetComponent<Camera>().ViewportToWorldPoint( new Vector3(0.5f,0.5f,100 )) );
		anim.SetIKRotation(AvatarIKGoal.LeftHand,Quaternion.Euler(auxRot));
	}
	
	void OnControllerColliderHit(ControllerColliderHit other){
		// Names starting with "Ship" are set by PiezaNave.Start; this hit is reported on each Move
		// that touches the piece.
		if(other.transform.name.StartsWith("Ship")){
			other.transform.GetComponent<PiezaNave>().playerCollision();
		}
		
		if(other.transform.tag=="DeathZone"){
			Matar();
		}
	}
}
