/*
 * Controls a pickup that falls until it lands on terrain, then waits for the player. Collecting it
 * adds points, applies its type's effect through the level controller, frees its spawn zone, plays
 * a sound and leaves a particle burst. Only coins expire: after a delay they shrink away and free
 * their zone. Anything touching the level limits is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour {

    // --- VARIABLES PRIVADAS ---
    LevelController levelController;
    bool Cayendo = true;



    // --- VARIABLES PUBLICAS ---
    public TipoItem tipoItem;
    public AudioClip itemClip;
    public Vector3 Escala;
    public GameObject Chirivitas;
    public float delayToDestroy = 90;


    void Start()
    {
        levelController = GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
        if (tipoItem == TipoItem.Moneda) { StartCoroutine(Caduca()); } //Solo las monedas caducan.
    }

    void Update()
    {
        if (Cayendo)
        {
            transform.Translate(0, -levelController.velocidadCaidaItems * Time.deltaTime, 0);
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Limites")
        {
            Debug.Log("¡¡ Se ha salido " + gameObject.name + " fuera de los límites!!");
            Destroy(gameObject);
        }

        if (other.tag == "Terreno")
        {
            // The ray starts 2 units above the item and runs downward with no length limit. The
            // item snaps to a terrain hit point, the last one in the array if there are several,
            // and is then lifted half a unit to rest above the surface.
            RaycastHit[] hits = Physics.RaycastAll (new Vector3(transform.position.x , transform.position.y +2, transform.position.z), Vector3.down);
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.tag == "Terreno") { transform.position = hit.point; }
            }
            transform.Translate(0,0.5f,0);
            Cayendo = false;
            GetComponent<ParticleSystem>().Play();
        }
        
        if (other.tag == "Player")
        {
            if (tipoItem == TipoItem.Moneda)
            {
                levelController.sumaPuntos(100);
                levelController.liberaSpawnZone(this);
            }
            if (tipoItem == TipoItem.BombonaO2)
            {
                levelController.sumaPuntos(50);
                levelController.oxigeno = 100;
                other.GetComponent<Player>().RespiraLento = true;
                other.GetComponent<Player>().ActualizaSonidoRespiracion();
                levelController.hayOxigeno = false;
                levelController.liberaSpawnZone(this);
            }
            if (tipoItem == TipoItem.GunBattery)
            {
                levelController.sumaPuntos(50);
                levelController.yaHaSalidoGunBattery = true;
                // The level is raised before the display texture is read, so ArmaDisplay needs an
                // entry for the new level. Material slot 2 of the weapon shows that texture.
                GameController.instancia.nivelGunBattery++;
                levelController.liberaSpawnZone(this);
                levelController.Arma.GetComponent<SkinnedMeshRenderer>().materials[2].mainTexture = levelController.ArmaDisplay[GameController.instancia.nivelGunBattery];
            }
            if (tipoItem == TipoItem.JetPacFuel)
            {
                levelController.sumaPuntos(50);
                levelController.JetpacFuel = 100;
                levelController.hayJetpacFuel = false;
                levelController.liberaSpawnZone(this);
            }
            if (tipoItem == TipoItem.BarrilFuel)
            {
                levelController.sumaPuntos(50);
                levelController.llevaBarrilFuel = true;
                levelController.hayShipFuel = false;
                levelController.liberaSpawnZone(this);
                levelController.UpdateUICarga();
                levelController.PiezasInstancias[0].GetComponent<ParticleSystem>().Play();
            }
            
            levelController.PlaySonidoItem(itemClip);
            Instantiate(Chirivitas,transform.position, Quaternion.Euler(-90, 0, 0));
            Destroy(gameObject);
        }
    }

    IEnumerator Caduca()
    {
        yield return new WaitForSeconds(delayToDestroy);

        if (transform.localScale.x > 0.1f)
        {
            // Escala mirrors the new scale. Each step shrinks the item by one frame's time.
            Escala = transform.localScale - new Vector3(Time.deltaTime, Time.deltaTime, Time.deltaTime);
            transform.localScale -= new Vector3(Time.deltaTime, Time.deltaTime, Time.deltaTime);
            // Zeroing the delay makes each restart wait only about a frame, so the coin shrinks by
            // roughly deltaTime per frame. From scale 1 at 60 frames per second it reaches 0.1 in
            // roughly 54 frames, close to one second.
            delayToDestroy = 0;
            StartCoroutine(Caduca());
        }
        else
        {
            levelController.liberaSpawnZone(this);
            Destroy(gameObject);
        }
 
    }

    

}
