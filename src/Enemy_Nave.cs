/*
 * Drives one enemy ship. It spawns on a random side, faces the player and randomizes its turning
 * speed. After that, each frame it steers toward the player and flies forward. While the level is
 * not taking off, a ship centred on screen and within laser range flags the player's aim as on an
 * enemy. Touching anything but the ceiling starts a one-time explosion before the ship is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Nave : MonoBehaviour
{

    // Private Vars
    LevelController levelController;
    bool Destruido, avanza = true;
    AudioSource audioSource;
    GameObject Player;
    Player ScriptPlayer;
    float avanceAleatorio;
    Camera camara;
    float randX;

    //MIS VARIABLES
    public float waitToDestroy = 3;
    public float distanceSoundExplosion = 200;
    public Vector3 screenPos;
    public float velocidadPersecucion = 1;
    
    public GameObject Propulsor;
    public AudioClip ExplosionSound;

    
   

    void Start()
    {
        levelController = GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
        transform.parent = GameObject.Find("Enemigos").transform;
        audioSource = GetComponent<AudioSource>();
        camara = GameObject.Find("Camara").GetComponent<Camera>();
       
        Player = GameObject.Find("Player");
        ScriptPlayer = Player.GetComponent <Player>();

        // The integer overload excludes the top value, so this yields 0 or 1 and the ship starts
        // at x = -512 or x = 512.
        if (Random.Range (0,2) == 0)
        {
            randX = -1;
        }
        else
        {
            randX = 1;
        }

        transform.position = new Vector3(512 * randX, Random.Range(40f, 170f), Random.Range(-150f, 150f));
        transform.LookAt(Player.transform.position);
        avanceAleatorio = Random.Range(10, 20);

        // Spreads the inspector value by half either way, so a base of 1 becomes something from
        // 0.5 to 1.5.
        velocidadPersecucion = Random.Range(velocidadPersecucion - (velocidadPersecucion / 2), velocidadPersecucion + (velocidadPersecucion / 2));
    }

    void Update()
    {
        if (avanza)
        {
            if (!levelController.despega)
            {
                // The Slerp fraction is turning speed times frame time, so the ship eases toward a
                // point one unit above the player rather than snapping to it.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Player.transform.position + Vector3.up - transform.position), velocidadPersecucion * Time.deltaTime);
                screenPos = camara.WorldToScreenPoint(this.transform.position);
                screenPos.x = screenPos.x / Screen.width;
                screenPos.y = screenPos.y / Screen.height;

                // Dividing by the screen size makes the 0.4–0.7 by 0.3–0.6 window independent of
                // resolution. The z > 0 test leaves out ships behind the camera, and the range
                // depends on the current gun level.
                if (screenPos.x > 0.4f && screenPos.x < 0.7f && screenPos.y < 0.6f && screenPos.y > 0.3f && screenPos.z > 0 && !ScriptPlayer.Muerto && Vector3.Distance(Player.transform.position , transform.position) < GameController.instancia.laserSettings.alcance[GameController.instancia.nivelGunBattery])
                {
                    ScriptPlayer.enemigoEnMira = true;
                }
            }
            transform.Translate(transform.forward * levelController.sceneSettings.velocidadEnemigos * avanceAleatorio * Time.deltaTime, Space.World);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag != "Techo")
        {
            StartCoroutine(Destruir());
        }
        if (other.transform.tag == "Player")
        {
            ScriptPlayer.Matar();
        }
        
    }

    IEnumerator Destruir()
    {
        // The Destruido flag makes repeated triggers harmless. The object lingers for
        // waitToDestroy seconds so the explosion sound and particles can finish.
        if (!Destruido)
        {
            Destruido = true;
            Destroy(Propulsor);
            avanza = false;
            audioSource.loop = false;
            audioSource.maxDistance = distanceSoundExplosion;
            audioSource.clip = ExplosionSound;
            audioSource.Play();
            GetComponent<ParticleSystem>().Play();
            GetComponent<MeshRenderer>().enabled = false;
            gameObject.GetComponent<BoxCollider>().enabled = false;

            yield return new WaitForSeconds(waitToDestroy);
            Destroy(gameObject);
        }
    }
}
