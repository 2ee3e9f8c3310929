/*
 * Spawns an asteroid above the play area, aims it near the player, and moves and spins it each
 * frame until it leaves the bounds or touches something. While it is falling and despega is false,
 * it flags the player's enemigoEnMira when it sits near the screen centre within laser range.
 * Destruir runs only once: it explodes, kills a player inside the blast radius, then removes the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy_Asteroide : MonoBehaviour {
    LevelController levelController;
	public float waitToDestroy = 3f;

	public GameObject AsteroidModel;

	public GameObject ExplosionParticle;
	public AudioClip ExplosionSound;
	public float distanceSoundExplosion = 200f;
	float escala;
	Vector3 rotacion;
	AudioSource audioSource;

	GameObject Player;
	Player ScriptPlayer;
	Camera camara;
	bool cae = true;
	bool Destruido;
	public Vector3 screenPos;
	// Use this for initialization
	void Start () {
        levelController = GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
        transform.parent = GameObject.Find ("Enemigos").transform;
		audioSource = GetComponent<AudioSource>();
		rotacion = new Vector3(Random.Range(0f, 180f), Random.Range(0f, 180f), Random.Range(0f, 180f));

		Player = GameObject.Find ("Player");
		camara = GameObject.Find ("Camara").GetComponent<Camera> ();
		ScriptPlayer = Player.GetComponent<Player> ();
		// It spawns at height 300 over a 512-unit square, and Update destroys it below y -1 or
		// beyond ±300 in x or z.
		transform.position = new Vector3 (Random.Range (-256f, 256f), 300, Random.Range (-256f, 256f));
		escala = Random.Range (2f, 4f);
		transform.localScale = new Vector3 (escala, escala, escala);
		// Aims at a point up to 50 units off the player in x and z, at the player's height, so
		// forward motion heads roughly toward them.
		transform.LookAt (new Vector3 (Random.Range(Player.transform.position.x - 50, Player.transform.position.x  + 50), Player.transform.position.y, Random.Range(Player.transform.position.z - 50, Player.transform.position.z  + 50)));
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (cae) {
			transform.Translate (Vector3.forward * levelController.sceneSettings.velocidadEnemigos * 20 * Time.deltaTime);
			AsteroidModel.transform.Rotate (rotacion * Time.deltaTime);
			if (transform.position.y < -1 || (transform.position.x < -300 || transform.position.x > 300 || transform.position.z < -300 || transform.position.z > 300))
			{
				StartCoroutine(Destruir());
			}
            
            //comprobar visibilidad
            if (!levelController.despega)
            {

                screenPos = camara.WorldToScreenPoint(transform.position);
				// Dividing by the screen size gives 0–1 coordinates, and a positive z below means
				// the asteroid is in front of the camera.
				screenPos.x = screenPos.x / Screen.width;
				screenPos.y = screenPos.y / Screen.height;

                // The window is x 0.4–0.7 and y 0.3–0.6, and range is the alcance entry indexed by
                // nivelGunBattery; the flag is only ever set here, never cleared.
                if (screenPos.x > 0.4f && screenPos.x < 0.7f && screenPos.y < 0.6f && screenPos.y > 0.3f && screenPos.z > 0 && !ScriptPlayer.Muerto && Vector3.Distance(Player.transform.position, transform.position) < GameController.instancia.laserSettings.alcance[GameController.instancia.nivelGunBattery] )
                {
                ScriptPlayer.enemigoEnMira = true;
                }
            }
        }
	}

	void OnTriggerEnter(Collider other){
		// Anything other than an object tagged Techo detonates it.
		if (other.transform.tag != "Techo") {
			StartCoroutine (Destruir ());
		}
	}
	IEnumerator Destruir(){
		// The Destruido guard keeps bounds checks and triggers from exploding it twice.
		if (!Destruido) {
			Destruido = true;
			cae = false;
            audioSource.loop = false;
            audioSource.maxDistance = distanceSoundExplosion;
			audioSource.clip = ExplosionSound;
			audioSource.Play ();
			ExplosionParticle.SetActive (true);
			Destroy (AsteroidModel);
			// The blast radius is scale plus 3, so scale 2–4 gives 5–7 units; only a collider
			// named Player is killed.
			Collider[] otros = Physics.OverlapSphere (this.transform.position, escala + 3);

			foreach (Collider otro in otros) {
				if (otro.name == "Player") {
					ScriptPlayer.Matar ();
				}
			}
			gameObject.GetComponent<SphereCollider>().enabled = false;
			// Disabling the collider first stops new triggers while the sound and particles play
			// during this wait.
			yield return new WaitForSeconds (waitToDestroy);
			Destroy(gameObject);
		}
	}
}
