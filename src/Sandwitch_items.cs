/*
 * Runs a sandwich level in three phases. At start, each entry in items slides to z = 0 in turn
 * with a hit sound; while gameOver is false, each mouse press is raycast and a hit on an "item" or
 * "halfsw" object hands that object and the press position to its Control. AfterLevelComplete puts
 * the camera over the plate, drops the completeSandwitch pieces into a stack and sets gameOver.
 * From then on the stack spins, and each click is a bite: the first two swap in bitten meshes from
 * differentPieces and pop the nom sprite, and the third hides the sandwich and schedules gameUI's
 * LevelComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Sandwitch_items : MonoBehaviour {
	
	/// <summary>
	/// Pieces slid into place by Items_SetUp; totalObj copies their count every frame while the
	/// game is running.
	/// </summary>
	public List<GameObject> items = new List<GameObject> (); 
	[HideInInspector]
	public int totalObj = 0;
	public static Sandwitch_items instance;
	public GameObject rotatableObj;

	/// <summary>
	/// Pieces that are stacked, spun and bitten after the level ends; Nom picks each piece's bitten
	/// meshes by matching its name.
	/// </summary>
	public List<Control> completeSandwitch = new List<Control> ();
	/// <summary>
	/// Indexed by ingredient in Nom, and parts by bite number (1 or 2), so every entry Nom uses
	/// needs at least three parts.
	/// </summary>
	public List<Threeparts> differentPieces = new List<Threeparts> ();
	public List<GameObject> sandwitchPrefabs = new List<GameObject> ();
	public GameObject plate;
	public GameObject cameraObj;
	Vector3 cameraPos;
	Vector3 cameraRot;
	public bool gameOver = false;
	/// <summary>
	/// Blocks further bites until Nom or Sandwitch_Off clears it, so one click counts as one bite.
	/// </summary>
	public bool clickedonce = false;
	public bool readyTurn = false;
	public GameObject endEffect ;
	public GameObject ground ;
	public SpriteRenderer nom;
	/// <summary>
	/// Bites taken so far; when it reaches 3, Update stops both the spin and bite handling.
	/// </summary>
	int nomCount = 0;
	Coroutine nomEffect;

	void Awake()
	{
		instance = this;
		readyTurn = true;
	}

	// Use this for initialization
	void Start () {
		cameraPos = new Vector3 (0f, -4.7f, -3f);
		cameraRot = new Vector3 (-62f, 0f, 0f);
		StartCoroutine (Items_SetUp ());
		// Entry 4 is the one Nom uses for "Bread", so the first bite on bread shows BreadMgr's
		// bread mesh.
		differentPieces [4].parts [1] = BreadMgr.ins.bread;
	}
	private void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ZenleLor.Quit ();
		}
		// Releasing the mouse clears the dragged object whatever the game phase.
		if (Input.GetMouseButtonUp(0)) {
		
			rotatableObj = null;
		
		}
		if (!gameOver) {
			MyClickedOnMyObject ();
			totalObj = items.Count;
		} else if (gameOver  && nomCount < 3) {
			ContinuesRotation ();
			if (Input.GetMouseButtonDown (0) && !clickedonce) {
				clickedonce = true;
				StartCoroutine (CameraZoomInandOut ());
				nomCount++;
				// Bites 1 and 2 swap meshes; bite 3 ends the meal instead.
				if (nomCount <= 2) {
					SoundControl.Instance.PlaySound (SoundType.eat_crunch.ToString(), 1f);
					Nom (nomCount);
				} else if (nomCount == 3) {
					SoundControl.Instance.PlaySound (SoundType.eat_crunch.ToString(), 1f);
					Sandwitch_Off ();
				}
			}
		}
	}
	IEnumerator Items_SetUp(){
		for (int i = 0; i < items.Count; i++) {
			// Each item waits 0.2 s after the previous one starts, so with five items the last
			// starts moving at 1.0 s.
			yield return new WaitForSeconds (0.2f);
			// SetUpdate(true) runs the slide on unscaled time, so it still plays if the time scale
			// is 0.
			items [i].transform.DOMoveZ (0f, 0.5f).SetUpdate(true).OnStart (()=>{
				SoundControl.Instance.PlaySound (SoundType.player_hit.ToString(), 1f);});;
		}
	}
	void MyClickedOnMyObject()
	{
		if(Input.GetMouseButtonDown(0)){

			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

			if (Physics.Raycast (ray, out hit)) {
				// Any other hit, or no hit, clears rotatableObj so a later drag doesn't move the
				// old object.
				if (hit.collider.tag.Equals("item") || hit.collider.tag.Equals("halfsw")) {
					rotatableObj = hit.collider.gameObject;
					Control c = hit.collider.GetComponent<Control> ();
					c.rotatableObj = rotatableObj;
					c.mouseDownPos = Input.mousePosition;
				} else {
					rotatableObj = null;
				}
		
			} else {
				rotatableObj = null;
			}
		}
	}
	public IEnumerator AfterLevelComplete(){

		yield return new WaitForSeconds (0.5f);

		FindObjectOfType<gameUI>().inGame.SetActive(false);
		for (int i = 0; i < completeSandwitch.Count; i++) {
			completeSandwitch [i].enabled = false;
			completeSandwitch [i].gameObject.SetActive(false);
			// Each piece is parked at z = -3 with zero rotation while hidden, so every drop starts
			// from the same spot.
			completeSandwitch [i].transform.position = new Vector3 (0f, 0f, -3f);
			completeSandwitch [i].transform.eulerAngles = new Vector3 (0f, 0f, 0f);
		}

		plate.SetActive (true);
		cameraObj.transform.DOMove(cameraPos, 0.5f);
		cameraObj.transform.DORotate(cameraRot, 0.5f);
		// Slightly longer than the 0.5 s camera tweens, so the pieces only appear once the camera
		// has settled.
		yield return new WaitForSeconds (0.52f);
		for (int i = 0; i < completeSandwitch.Count; i++) {
			completeSandwitch [i].gameObject.SetActive (true);
			// Piece i lands at z = i * -0.2: piece 0 at 0, piece 3 at -0.6, stacking toward
			// negative z with 0.25 s between drops.
			completeSandwitch[i].transform.DOMove(new Vector3 (0f, 0f, i*-0.2f), 0.5f).SetEase(Ease.OutBack).OnStart(()	=> {SoundControl.Instance.PlaySound(SoundType.player_hit.ToString(), 1f);});
			yield return new WaitForSeconds (0.25f);

		}
		gameOver = true;


	}

	void Nom(int nomCount){
		for (int i = 0; i < completeSandwitch.Count; i++) {
			// "BlueCheese" is tested before "Cheese" because Contains("Cheese") also matches
			// "BlueCheese". A piece matching no name keeps its mesh but still plays the eat
			// particles.
			if (completeSandwitch [i].name.Contains ("Avocado")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [0].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Bacon")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [1].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Pepper")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [2].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("BlueCheese")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [3].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Bread")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [4].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Cheese")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [5].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Egg")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [6].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Ham")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [7].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Pickle")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [8].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Pineaple")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [9].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Roast")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [10].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Salad")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [11].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Salmon")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [12].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Tomato")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [13].parts [nomCount];
			} else if (completeSandwitch [i].name.Contains ("Onion")) {
				completeSandwitch [i].transform.GetChild (0).GetComponent<MeshFilter> ().mesh = differentPieces [13].parts [nomCount];
			}
			completeSandwitch [i].transform.GetComponentInChildren<Effects> ().eatParticles.GetComponent<ParticleSystem> ().Play ();
		}
		clickedonce = false;
	}
	/// <summary>
	/// Ends the meal: hides the ground and the sandwich, shows endEffect, starts the plate's
	/// Animator and calls LevelComplete 2 s later.
	/// </summary>
	void Sandwitch_Off(){
		SoundControl.Instance.PlaySound (SoundType.plate_wobble.ToString(), 1f);
		ground.GetComponent<MeshRenderer> ().enabled = false;
		endEffect.SetActive (true);
		for (int i = 0; i < completeSandwitch.Count; i++) {
			completeSandwitch [i].gameObject.SetActive (false);
		}
		plate.GetComponent<Animator> ().enabled = true;
		clickedonce = false;

		FindObjectOfType<gameUI>().Invoke ("LevelComplete", 2f);
	}

	IEnumerator CameraZoomInandOut(){
		// Narrows the view for 0.1 s and then restores it, which gives each bite a quick zoom
		// punch.
		Camera.main.fieldOfView = 50f;
		yield return new WaitForSeconds (0.1f);
		Camera.main.fieldOfView = 60f;

		if (nomEffect != null)
			StopCoroutine (nomEffect);
		nomEffect = StartCoroutine (NomEffect ());
	}
	/// <summary>
	/// The previous popup is stopped and its fade and scale killed, so a quick new bite restarts
	/// the popup at full alpha and half scale.
	/// </summary>
	IEnumerator NomEffect(){
		nom.DOKill ();
		nom.transform.DOKill ();
		// Random x in [-0.5, 0.5] keeps repeated popups from landing in the same place.
		nom.transform.position = new Vector3 (Random.Range(-0.5f, 0.5f), 6f, -1.5f);
		nom.color = new Color (nom.color.r, nom.color.g, nom.color.b, 1f);
		nom.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		yield return new WaitForSeconds (0.1f);
		nom.gameObject.SetActive (true);
		nom.transform.DOPunchScale (Vector3.one, 1f, 5, 0.5f);
		yield return new WaitForSeconds (1f);
		// After the 1 s punch, the sprite shrinks and fades out together over 1 s.
		nom.transform.DOScale (Vector3.zero, 1f);
		nom.DOFade (0f, 1f);
	}
	public void ContinuesRotation(){
		for (int i = 0; i < completeSandwitch.Count; i++) {
			// Spins each piece about its own z axis at about 10 degrees per second.
			completeSandwitch [i].transform.Rotate (new Vector3 (0f, 0f, 1f) , Time.smoothDeltaTime * 10f);
		}
	}

}
