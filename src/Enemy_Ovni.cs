/*
 * Drives one saucer enemy with the same chase, aim flag and forward flight as the ship enemy. It
 * spawns on a random edge of a square 700 units from the centre, at a random height, and spins its
 * model as it flies. Only three contact tags matter: the player dies and the saucer explodes,
 * terrain turns it around, and a laser hit explodes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Ovni : MonoBehaviour
{

    // Private Vars
    LevelController levelController;
    bool Destruido, avanza = true;
    AudioSource audioSource;
    GameObject Player;
    Player ScriptPlayer;
    float avanceAleatorio;
    Camera camara;
    int randSide;
    float randX;
    float randY;
    float randZ;

    //MIS VARIABLES
    public float waitToDestroy = 3;
    public float distanceSoundExplosion = 200;
    public Vector3 screenPos;
    public float velocidadPersecucion = 1;
    
    public GameObject Model;
    public AudioClip ExplosionSound;
    
   

    void Start()
    {
        levelController = GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
        transform.parent = GameObject.Find("Enemigos").transform;
        audioSource = GetComponent<AudioSource>();
        camara = GameObject.Find("Camara").GetComponent<Camera>();

        Player = GameObject.Find("Player");
        ScriptPlayer = Player.GetComponent<Player>();

        // The integer range gives 0–3. Sides 0 and 1 are the z = -700 and z = 700 edges with a
        // random x, and sides 2 and 3 are the x edges with a random z.
        randSide = Random.Range(0, 4);

        if (randSide == 0)
        {
            randX = Random.Range(-700f, 700f);
            randZ = -700f;
        }
        if (randSide == 1)
        {
            randX = Random.Range(-700f, 700f);
            randZ = 700f;
        }
        if (randSide == 2)
        {
            randX = -700f;
            randZ = Random.Range(-700f, 700f);
        }
        if (randSide == 3)
        {
            randX = 700f;
            randZ = Random.Range(-700f, 700f);
        }
        randY = Random.Range(0f, 400f);
        
        transform.position = new Vector3(randX, randY, randZ);

        transform.LookAt(Player.transform.position);
        // This uses the float overload, so the speed multiplier is any value from 5 to 15, not
        // just whole numbers.
        avanceAleatorio = Random.Range(5f, 15f);

        velocidadPersecucion = Random.Range(velocidadPersecucion - (velocidadPersecucion / 2), velocidadPersecucion + (velocidadPersecucion / 2));
    }

    void Update()
    {
        if (avanza)
        {
            if (!levelController.despega)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Player.transform.position + Vector3.up - transform.position), velocidadPersecucion * Time.deltaTime);
                screenPos = camara.WorldToScreenPoint(this.transform.position);
                screenPos.x = screenPos.x / Screen.width;
                screenPos.y = screenPos.y / Screen.height;

                if (screenPos.x > 0.4f && screenPos.x < 0.7f && screenPos.y < 0.6f && screenPos.y > 0.3f && screenPos.z > 0 && !ScriptPlayer.Muerto && Vector3.Distance(Player.transform.position, transform.position) < GameController.instancia.laserSettings.alcance[GameController.instancia.nivelGunBattery])
                {
                    ScriptPlayer.enemigoEnMira = true;
                }
            }

            // The parent pitches as it steers toward the player. Setting the model's world
            // rotation to its yaw alone keeps the model level.
            Model.transform.rotation = Quaternion.Euler(0f, Model.transform.rotation.eulerAngles.y, 0f);

            // This spins at 180 degrees per second, one full turn every two seconds.
            Model.transform.Rotate(Vector3.up * 180 * Time.deltaTime); // Efecto rotación

            transform.Translate(transform.forward * levelController.sceneSettings.velocidadEnemigos * avanceAleatorio * Time.deltaTime, Space.World);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        
        if (other.transform.tag == "Player")
        {
            ScriptPlayer.Matar();
            StartCoroutine(Destruir());
        }
        if (other.transform.tag == "Terreno")
        {
            // Negating forward turns the saucer 180 degrees. The steering in Update then gradually
            // swings it back toward the player.
            transform.forward *= -1;
        }
        if (other.transform.tag == "Laser")
        {
            StartCoroutine(Destruir());
        }
    }

    IEnumerator Destruir()
    {
        if (!Destruido)
        {
            Destruido = true;
            avanza = false;
            audioSource.loop = false;
            audioSource.maxDistance = distanceSoundExplosion;
            audioSource.clip = ExplosionSound;
            audioSource.Play();
            GetComponent<ParticleSystem>().Play();
            // Only the child model's renderer and box collider are disabled. The particles and
            // sound on this object keep playing until waitToDestroy expires.
            Model.GetComponent<MeshRenderer>().enabled = false;
            Model.GetComponent<BoxCollider>().enabled = false;

            yield return new WaitForSeconds(waitToDestroy);
            Destroy(gameObject);
        }
    }

}
