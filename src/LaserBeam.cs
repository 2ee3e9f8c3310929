/*
 * A laser shot that starts at the gun point, aims at the point 100 units ahead of the screen
 * centre and moves forward. Its collider length, width, speed and range come from the laser
 * settings for the current gun battery level. It is destroyed after travelling its range, or on
 * touching anything not tagged Techo or Player.
 */
using System.Collections;
using UnityEngine;

public class LaserBeam : MonoBehaviour {
	
	private LevelController levelController;

	private LineRenderer lineRenderer;

	private CapsuleCollider capsuleCollider;

	private float distanciaRecorrida = 0;
	
	void Start () {
		levelController = GameObject.Find("*** LevelController ***").GetComponent<LevelController>();

		lineRenderer = GetComponent<LineRenderer>();
		capsuleCollider = GetComponent<CapsuleCollider>();

		capsuleCollider.height = GameController.instancia.laserSettings.longitud[GameController.instancia.nivelGunBattery];
		lineRenderer.SetWidth (GameController.instancia.laserSettings.ancho[GameController.instancia.nivelGunBattery], GameController.instancia.laserSettings.ancho[GameController.instancia.nivelGunBattery]);

		transform.position = GameObject.Find("GunPoint").transform.position;
		transform.LookAt (GameObject.Find("Camara").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 100)));
	}
	
	void Update () {
		lineRenderer.SetPosition(0, transform.position);
		// The drawn beam is a fixed 3-unit segment ahead of the shot, separate from the collider
		// height.
		lineRenderer.SetPosition(1, transform.position + transform.forward * 3f);

		float incremento = GameController.instancia.laserSettings.velocidad[GameController.instancia.nivelGunBattery] * Time.deltaTime;
		transform.Translate(0, 0, incremento, Space.Self);
		
		distanciaRecorrida += incremento;
		if (distanciaRecorrida > GameController.instancia.laserSettings.alcance[GameController.instancia.nivelGunBattery])
		{
			StartCoroutine(Destruir());
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.transform.tag != "Techo" && other.transform.tag != "Player")
		{
			if (other.transform.tag == "Enemigo")
			{
				// A hit on an Enemigo adds 150 points through LevelController before the shot is
				// removed.
				levelController.sumaPuntos(150);
			}
			StartCoroutine(Destruir());
		}
	}

	IEnumerator Destruir() {
		// Destruction waits until after the next physics step instead of happening inside the
		// trigger or Update call.
		yield return new WaitForFixedUpdate();
		Destroy(gameObject);
	}
}
