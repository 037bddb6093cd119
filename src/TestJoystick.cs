/*
 * Each frame reads the current Rewired player from GamepadManager, moves the required
 * CharacterController by its two move axes and fires bulletPrefab on a Fire press. Start picks
 * playerId and JoystickLayout on the manager before the first Update.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class TestJoystick : MonoBehaviour {

	public int playerId;

	public float moveSpeed = 3.0f;

	public float bulletSpeed = 15.0f;
	public GameObject bulletPrefab;

	private CharacterController cc;

	private Vector3 moveVector;
	private bool fire;

    public string JoystickLayout = "Default";

	void Awake() {
		cc = GetComponent<CharacterController>();
	}

	// Use this for initialization
	void Start () {
		PRIRATIX.GamepadManager.Instance.SelectPlayer(playerId);
		PRIRATIX.SingletonMB<PRIRATIX.GamepadManager>.Instance.SelectLayout(JoystickLayout);
	}
	
	// Update is called once per frame
	void Update () {
		GetInput();
		ProcessInput();
	}

	void GetInput() {
	
		Rewired.Player player = null;
		player = PRIRATIX.GamepadManager.Instance.CurrentPlayer;
		
		if (player != null)
		{
			// The vertical axis fills y, so movement runs along world up and down, not forward.
			moveVector.x = player.GetAxis("Move Horizontal");
			moveVector.y = player.GetAxis("Move Vertical");
			fire = player.GetButtonDown("Fire");
		}
		
	}

	void ProcessInput() {
		// Process movement
		if(moveVector.x != 0.0f || moveVector.y != 0.0f) {
			// Time.deltaTime makes moveSpeed units per second: full right stick at 3.0 over a 0.02
			// s frame moves 0.06 units.
			cc.Move(moveVector * moveSpeed * Time.deltaTime);
		}

		// Process fire
		if(fire && bulletPrefab) {
			GameObject b = (GameObject)GameObject.Instantiate(bulletPrefab, transform.position + transform.right, transform.rotation);
			b.GetComponent<Rigidbody>().AddForce(transform.right * bulletSpeed, ForceMode.VelocityChange);
		}
	}
}
