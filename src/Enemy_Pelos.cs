/*
 * Drives a falling enemy that spawns 200 units up on a random edge of a ±256 square, turns flat
 * toward the player and glides forward while a growing drop pulls it down. Hitting terrain bounces
 * it up and may turn it around. Touching the player kills the player without removing the enemy.
 * Most other contacts, or leaving the play box, destroy it once. While the level is not taking
 * off, it flags the player's aim when centred on screen within laser range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Pelos : MonoBehaviour
{

    // Private Vars
    LevelController levelController;
    AudioSource audioSource;
    GameObject Player;
    Player ScriptPlayer;
    Camera camara;
    bool Destruido;
    RaycastHit[] hits;

    //MIS VARIABLES
    public float waitToDestroy = 3;
    public float distanceSoundSalpicadura = 200;
    public Vector3 screenPos;
    public float caida;
    public GameObject PelosModel;
    public GameObject ExplosionParticle;
    public AudioClip MuertoSound;
    public string texto = string.Empty; //Solo para Debug
    
    void Start()
    {
        levelController = GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
        transform.parent = GameObject.Find("Enemigos").transform;
        audioSource = GetComponent<AudioSource>();
        Player = GameObject.Find("Player");
        camara = GameObject.Find("Camara").GetComponent<Camera>();
        ScriptPlayer = Player.GetComponent<Player>();

        // 0–3 picks one edge.
        int randSide = Random.Range(0, 4);

        float randX = 0;
        float randZ = 0;
        if (randSide == 0)
        {
            randX = -256;
            randZ = Random.Range(-256f, 256f);
        }
        if (randSide == 1)
        {
            randX = 256;
            randZ = Random.Range(-256f, 256f);
        }
        if (randSide == 2)
        {
            randX = Random.Range(-256f, 256f);
            randZ = -256;
        }
        if (randSide == 3)
        {
            randX = Random.Range(-256f, 256f);
            randZ = 256;
        }

        transform.position = new Vector3(randX , 200, randZ);
        // The target uses this object's own height, so the enemy only turns about its vertical
        // axis and never pitches down toward the player.
        transform.LookAt(new Vector3(Player.transform.position.x, transform.position.y, Player.transform.position.z));
    }



    void Update()
    {
        // Once destroyed it waits out waitToDestroy without moving or being aimed at.
        if (Destruido) { return; }

        // caida grows by a quarter of the frame time, so after about four seconds of falling it
        // reaches 1.
        caida += Time.deltaTime / 4;

        transform.Translate(Vector3.forward * levelController.sceneSettings.velocidadEnemigos * 20f * Time.deltaTime);
        // The drop is caida units per frame, not scaled by frame time again. Both moves are local,
        // but since the enemy is only ever turned about its vertical axis, local down is world
        // down.
        transform.Translate(Vector3.down * caida);

        // Spawning within ±256 leaves a margin inside the ±300 box.
        if (transform.position.y < -10 || transform.position.x < -300 || transform.position.x > 300 || transform.position.z < -300 || transform.position.z > 300)
        {
            // texto is public, so the exit position stays visible in the inspector.
            texto = transform.position.ToString();
            StartCoroutine(Destruir());
        }
        if (!levelController.despega)
        {
            screenPos = camara.WorldToScreenPoint(this.transform.position);
            screenPos.x = screenPos.x / Screen.width;
            screenPos.y = screenPos.y / Screen.height;

            if (screenPos.x > 0.4f && screenPos.x < 0.7f && screenPos.y < 0.6f && screenPos.y > 0.3f && screenPos.z > 0 && !ScriptPlayer.Muerto && Vector3.Distance(Player.transform.position, transform.position) < GameController.instancia.laserSettings.alcance[GameController.instancia.nivelGunBattery])
            {
                ScriptPlayer.enemigoEnMira = true;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Ceiling, other enemies and items are ignored. The player is killed but this enemy keeps
        // going. Terrain makes it bounce, and anything else destroys it.
        if (other.transform.tag != "Techo" && other.transform.tag != "Enemigo" && other.transform.tag != "Items")
        {
            if (other.transform.tag == "Player")
            {
                ScriptPlayer.Matar();
            }
            else
            {
                if (other.transform.tag != "Terreno")
                {
                    StartCoroutine(Destruir());
                }
                else
                {
                    Vector3 rayOrigin = transform.position + new Vector3(0, 2, 0);
                    // Bounce: the fall becomes a rise capped at 0.5 per frame. For example, caida
                    // 2 becomes -0.5, and 0.3 becomes -0.3. The growth in Update then turns it back
                    // into a fall.
                    caida = Mathf.Max(caida * -1, -0.5f);
                    // A 10-unit ray forward from 2 units up checks for terrain ahead. Each terrain
                    // hit turns the enemy by 160–200 degrees, so two hits can add up to nearly a
                    // full turn.
                    hits = Physics.RaycastAll(rayOrigin, transform.forward, 10f);
                    foreach (RaycastHit hit in hits)
                    {
                        if (hit.transform.tag == "Terreno")
                        {
                            transform.Rotate(0, Random.Range(160f, 200f), 0);
                        }
                    }
                }
            }
        }
    }

    IEnumerator Destruir()
    {
        if (!Destruido)
        {
            Destruido = true;
            audioSource.Stop();
            audioSource.loop = false;
            audioSource.maxDistance = distanceSoundSalpicadura;
            audioSource.clip = MuertoSound;
            audioSource.Play();
            ExplosionParticle.SetActive(true);
            Destroy(PelosModel);
            // Disabling the capsule collider stops further triggers while the splash sound and
            // particles play out.
            gameObject.GetComponent<CapsuleCollider>().enabled = false;
            yield return new WaitForSeconds(waitToDestroy);
            Destroy(gameObject);
        }
    }
}
