/*
 * Handles the ship pieces the player assembles and fuels. Start snaps each piece onto the terrain
 * below its spawn marker and names it "Ship"+PiezaIndex, which is how Player recognizes it on
 * contact. playerCollision then advances a stage counter kept in LevelController (piezasPuestas)
 * from 0 to 2: it moves the carry flags, stacks pieces on piece 0 and switches which piece's
 * particles glow. Once four fuel barrels are loaded, a further touch launches the ship.
 */
using UnityEngine;
using System.Collections;

public class PiezaNave : MonoBehaviour {
	
	private LevelController levelController;
	
	public int PiezaIndex;
	public float AlturaPieza;
	public AudioClip itemClip;
	
	private ParticleSystem PS;
	
	
	private void Start () {
		
		levelController=GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
		
		transform.name="Ship"+PiezaIndex;
		
		RaycastHit[] allHits ;
		Transform aux = GameObject.Find("spawnShip"+PiezaIndex).transform;
		// Casts straight down from 100 units above the marker. RaycastAll returns hits in no set
		// order, so when there are several "Terreno" hits, the last one returned sets the
		// position.
		allHits = Physics.RaycastAll(new Vector3(aux.position.x,aux.position.y+100f,aux.position.z),Vector3.down);
		
		foreach(RaycastHit hitAux in allHits){
			if(hitAux.transform.tag == "Terreno"){
				transform.position=hitAux.point;
			}
		}
		
		transform.Translate(0,0.2f,0);

		PS=GetComponent<ParticleSystem>();
		
		// Only piece 1 glows at first, marking it as the next piece to fetch.
		if(PiezaIndex==1){
			PS.Play();
		}else{
			PS.Stop();
		}
	}
	
	/// <summary>
	/// Player calls this on every contact, so each branch relies on the carry flags to act once.
	/// The stage blocks are separate ifs, so a call that advances the stage is also checked against
	/// the next stage's conditions.
	/// </summary>
	public void playerCollision(){
		if(levelController.piezasPuestas==0){
			// Piece 0 is the base. Touching it while carrying piece 1 stacks that piece
			// AlturaPieza above the base and moves to stage 1.
			if(PiezaIndex==0 && levelController.llevaPiezaNave1==true){
				levelController.sumaPuntos(50);
				levelController.PlaySonidoItem(itemClip);
				levelController.piezasPuestas=1;
				levelController.llevaPiezaNave1=false;
				levelController.PiezasInstancias[1].SetActive(true);
				
				Vector3 auxPos=levelController.PiezasInstancias[0].transform.position;
				auxPos.y+=levelController.PiezasInstancias[1].GetComponent<PiezaNave>().AlturaPieza;
				levelController.PiezasInstancias[1].transform.position=auxPos;
				
				StartCoroutine(activaCollider(1));
				
				levelController.PiezasInstancias[0].GetComponent<ParticleSystem>().Stop();
				levelController.PiezasInstancias[1].GetComponent<ParticleSystem>().Stop();
				levelController.PiezasInstancias[2].GetComponent<ParticleSystem>().Play();
				
				levelController.UpdateUICarga();
			}
			
			// Touching piece 1 picks it up: the piece is hidden, its collider is disabled, and the
			// base starts glowing as the drop-off point.
			if(PiezaIndex==1){
				levelController.sumaPuntos(50);
				levelController.PlaySonidoItem(itemClip);
				levelController.llevaPiezaNave1=true;
				levelController.PiezasInstancias[1].SetActive(false);
				GetComponent<CapsuleCollider>().enabled=false;
				
				levelController.PiezasInstancias[0].GetComponent<ParticleSystem>().Play();
				levelController.PiezasInstancias[1].GetComponent<ParticleSystem>().Stop();
				levelController.PiezasInstancias[2].GetComponent<ParticleSystem>().Stop();
				
				levelController.UpdateUICarga();
			}
			
		}
		
		if(levelController.piezasPuestas==1){
			if(PiezaIndex==0 || PiezaIndex==1){
				
				if(levelController.llevaPiezaNave2){
					levelController.sumaPuntos(50);
					levelController.PlaySonidoItem(itemClip);
					levelController.piezasPuestas=2;
					levelController.llevaPiezaNave2=false;
					levelController.PiezasInstancias[2].SetActive(true);
					
					Vector3 auxPos=levelController.PiezasInstancias[0].transform.position;
					auxPos.y+=levelController.PiezasInstancias[2].GetComponent<PiezaNave>().AlturaPieza;
					levelController.PiezasInstancias[2].transform.position=auxPos;
					
					StartCoroutine(activaCollider(2));
					
					levelController.PiezasInstancias[0].GetComponent<ParticleSystem>().Stop();
					levelController.PiezasInstancias[1].GetComponent<ParticleSystem>().Stop();
					levelController.PiezasInstancias[2].GetComponent<ParticleSystem>().Stop();
					
					levelController.UpdateUICarga();
				}
			}
			
			if(PiezaIndex==2){
				levelController.sumaPuntos(50);
				levelController.PlaySonidoItem(itemClip);
				levelController.llevaPiezaNave2=true;
				levelController.PiezasInstancias[2].SetActive(false);
				GetComponent<CapsuleCollider>().enabled=false;
				
				levelController.PiezasInstancias[0].GetComponent<ParticleSystem>().Play();
				levelController.PiezasInstancias[1].GetComponent<ParticleSystem>().Stop();
				levelController.PiezasInstancias[2].GetComponent<ParticleSystem>().Stop();
				
				levelController.UpdateUICarga();
			}
		}
		
		if(levelController.piezasPuestas==2){
			// Each delivered barrel adds one while the count is below 4; for example, a count of 3
			// becomes 4. With 4 already loaded, the next touch scores 100 and calls Despegar.
			if(levelController.ShipFuelCount<4){
				if(levelController.llevaBarrilFuel){
					levelController.sumaPuntos(50);
					levelController.PlaySonidoItem(itemClip);
					levelController.ShipFuelCount++;
					levelController.llevaBarrilFuel=false;
					levelController.UpdateFuelIndicator();
					levelController.UpdateUICarga();
					levelController.PiezasInstancias[0].GetComponent<ParticleSystem>().Stop();
				}
			}else{
				levelController.sumaPuntos(100);
				levelController.Despegar();
				return;
			}
		}
	}
	
	/// <summary>
	/// Re-enables the stacked piece's collider one second after placement; until then, contact with
	/// that piece cannot reach playerCollision.
	/// </summary>
	IEnumerator activaCollider(int piezaIndex){
		yield return new WaitForSeconds(1);
		levelController.PiezasInstancias[piezaIndex].GetComponent<CapsuleCollider>().enabled=true;
	}
}
