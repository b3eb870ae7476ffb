using UnityEngine;

/// <summary>
/// The race scene's object; shows the win or the loss panel when the player finishes.
/// </summary>
public class GameMenu : MonoBehaviour {
	public static GameMenu Instance;

	public Transform winPanel;
	public Transform losePanel;

	void Awake () {
		Instance = this;
	}

	public void OnEnd(bool win, int a, int b, int c) {
		winPanel.gameObject.SetActive (win);
		losePanel.gameObject.SetActive (!win);
	}
}
