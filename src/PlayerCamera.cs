/*
 * Makes the camera follow the player along x: each frame, while a player exists and control is
 * enabled, the camera sits 3 units to its right, keeping the y and z it had in Awake.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	private GameManager gameManager;
	private Vector3 newPosition;

	// *************************************
	// AWAKE
	// *************************************
	void Awake()
	{
		this.gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		this.newPosition = transform.position;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if(gameManager.PLAYER != null && gameManager.ENABLE_CONTROL) {
			this.newPosition.x = gameManager.PLAYER.position.x + 3;
			transform.position = this.newPosition;
		}
	}
}
