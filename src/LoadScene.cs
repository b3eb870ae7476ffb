/*
 * Makes the attached button load the scene whose build index is scInd.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {
	public int scInd;
		
	// Use this for initialization
	void Start () {
		GetComponent<Button> ().onClick.AddListener (doit);
	}

	void doit() {
		SceneManager.LoadScene (scInd);
	}
}
