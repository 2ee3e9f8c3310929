using UnityEngine;

/// <summary>
/// Moves the rig to the head or an overhead view and turns the player with the camera.
/// </summary>
public class VR_Controller : MonoBehaviour {

    LevelController levelController;

	public GameObject Player;
    public Transform VRHead;

    //control despegue
    [Header("Vista aerea")]
    public Transform VistaAereaPivotMuerto;
    public Transform VistaAereaMuerto;
	public Transform VistaAereaPivotDespega;
	public Transform VistaAereaDespega;

    public Transform camara;
    public Player ScriptPlayer;
    
    // Use this for initialization
    void Start () {
        // Requires an object with this exact name in the scene, or Update throws.
        levelController = GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
	}

    // Update is called once per frame
    void Update () {
        //controla rotacion del mando para que el jugador gire al mismo tiempo que la camara

        if(levelController.despega)
            VistaAereaPivotDespega.eulerAngles = new Vector3(0, camara.eulerAngles.y - 180, 0);
        else if (ScriptPlayer.Muerto)
            VistaAereaPivotMuerto.eulerAngles = new Vector3(0, camara.eulerAngles.y - 180, 0);
        else
            Player.transform.eulerAngles = new Vector3(0, camara.eulerAngles.y, 0);
    }

	//late update para sobreescribir la posicion despues del movimiento cuando esta muerto
	void LateUpdate (){
        //cambia la posicion del mando para ver la partida aerea
        if (levelController.despega)
            transform.position = VistaAereaDespega.transform.position;
        else if (ScriptPlayer.Muerto)
            transform.position = VistaAereaMuerto.transform.position;
        else
            transform.position = VRHead.position;
    }
}
