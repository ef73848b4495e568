/*
 * Each frame during GAMEPLAY in the SELLING state, a single new touch is raycast in 2D at its
 * world point. Any collider hit is broadcast through the static OnIngClicked event; every other
 * state does nothing.
 */
using UnityEngine;

public class EventManager : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
		
	}

	// Update is called once per frame
	void Update() {
		switch (GameManager.gameState) {
			case GameManager.GameState.HOME:
				break;
			case GameManager.GameState.GAMEPLAY:
				GameplayEvent();
				break;
			case GameManager.GameState.SHOP:
				break;
			case GameManager.GameState.END:
				break;
			default:
				break;
		}
	}

	private void GameplayEvent() {
		switch (GameController.Instance.gameplayState) {
			case GameController.GameplayState.START:
				break;
			case GameController.GameplayState.SELLING:
                if (Input.touchCount == 1 && Input.touches [0].phase == TouchPhase.Began) {
                    // A zero direction finds only colliders under the touch point. It depends on
                    // Camera.main existing.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches [0].position), Vector2.zero);
                    if (hit.collider != null) {
                        if (OnIngClicked != null) {
                            OnIngClicked(hit);
                        }
                    }
                }
				break;
			case GameController.GameplayState.WALKING:
				break;
			case GameController.GameplayState.END:
				break;
			default:
				break;
		}
	}
    public delegate void ClickAction(RaycastHit2D hit);
    public static event ClickAction OnIngClicked;

}
