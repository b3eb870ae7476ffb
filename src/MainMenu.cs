using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu scene's object; level buttons load their race through it.
/// </summary>
public class MainMenu : MonoBehaviour {
	public static MainMenu Instance;

	void Awake () {
		Instance = this;
	}

	public void LoadLevel(int index) {
		SceneManager.LoadScene (index);
	}
}
