/*
 * Loads the GameStart scene as soon as this object wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestShopToStart : MonoBehaviour {

	private void Awake() {
		
		SceneManager.LoadScene("GameStart");
	}
}
