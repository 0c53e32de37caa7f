/*
 * Runs a touch-controlled jumping player. Holding a touch charges a launch force, and releasing it
 * fires the Rigidbody2D. Collisions decide whether the player grips a platform or grip and scores,
 * or hits a block and loses control. All shared game state lives on the GameManager found under
 * "Managers", and Awake registers this transform there as PLAYER. Triggers handle skipped gaps,
 * block generation, pickups and the camera's fallout and reset zones, while Reborn and
 * checkRestart bring the player back or restart the level.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{
	private GameManager gameManager;
	private float _force;
	/// <summary>
	/// _force returns to this floor in Awake and after every jump, and holding a touch charges it
	/// upward from here.
	/// </summary>
	private float _minForce = 0.35f;
	private bool _jumping;
	/// <summary>
	/// Counts SKIP triggers passed without an active jump item; a landing after more than one of
	/// them multiplies the score.
	/// </summary>
	private int	_skipCount;
	private	GameObject wings;
	
	void Awake () {
		wings = transform.Find ("body/wings").gameObject;
		_force = _minForce;
		_skipCount = 0;
		
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.PLAYER = this.transform;
		// Clearing lastGripPosition means no landing has been recorded yet for Reborn to return
		// to.
		gameManager.lastGripPosition = null;
	}
	
	void Update () {
		if(gameManager.ENABLE_CONTROL){
			if(gameManager.item_jump>0){
				wings.SetActive(true);
				// Time.deltaTime is scaled, so dividing by timeScale makes the item timer run in
				// real time; at timeScale 0.5 a 0.01 frame delta still subtracts 0.02.
				gameManager.item_jump-= Time.deltaTime/Time.timeScale;
			} else {
				wings.SetActive(false);
			}
			// While the jump item is active, the player may launch again in mid-air.
			if(!_jumping || gameManager.item_jump>0) {
				if(Input.touches.Length>0){
					// Force grows by 0.5 per second held and stops once it reaches 1.1, so from
					// 0.35 it takes about 1.5 seconds and may overshoot by one frame's step.
					if(_force<1.1f){ _force+= 0.5f * Time.deltaTime; }
					if(Input.touches[0].phase == TouchPhase.Began){
						
						transform.Find ("body").GetComponent<Animation>().Play ("player_anim2");
						if(gameManager.item_jump<=0){ gameManager.effectManager.playAudio(5); }
						
					} else if(Input.touches[0].phase == TouchPhase.Ended) {
						// Landing on a PLATFORM parents the player to it, so the player must be
						// detached here or it would keep moving with the platform.
						if(this.transform.parent!=null){ this.transform.parent = null; }
						transform.Find ("body").GetComponent<Animation>().Play ("player_anim1");
						
						gameManager.effectManager.playAudio(4);
						_jumping = true;
						this.GetComponent<Rigidbody2D>().isKinematic = false;
						// At the minimum force 0.35 the launch velocity is (1.75, 5.25); at 1.1 it
						// is (5.5, 16.5).
						this.GetComponent<Rigidbody2D>().velocity = new Vector2(5*_force, 15*_force);
						_force = _minForce;
					}
				}
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D c) {
		if(gameManager.ENABLE_CONTROL){
			// COLLIDE WITH PLATFORM
			if(c.transform.tag == "PLATFORM"){
				_jumping = false;
				gameManager.effectManager.instanciate_particleHit1(this.transform.position);
				
				gameManager.lastGripPosition = c.gameObject;
				
				this.GetComponent<Rigidbody2D>().isKinematic = true;
				this.GetComponent<Rigidbody2D>().Sleep();
				this.transform.rotation = Quaternion.identity;
				this.transform.parent = c.gameObject.transform;
				
				c.gameObject.GetComponent<BoxCollider2D>().enabled = false;
				if(gameManager.item_jump>0){
					c.transform.parent.parent.Find("_collision_skip").GetComponent<BoxCollider2D>().enabled = false;
				}
				
				// With three skips and item_xtime 2, this adds 6 and shows the extra-points
				// phrase; a single skip earns no bonus over the plain item_xtime.
				if(_skipCount > 1){
					gameManager.currentScore+= _skipCount * gameManager.item_xtime;
					gameManager.levelManager.phraseExtraPoint(5);
				} else {
					gameManager.currentScore+= gameManager.item_xtime;
				}
				
				_skipCount=0;
			}
			
			// COLLIDE WITH GRIP
			if(c.gameObject.tag == "GRIP"){
				_jumping = false;
				gameManager.effectManager.instanciate_particleHit1(this.transform.position);
				
				gameManager.lastGripPosition = c.gameObject;
				
				this.GetComponent<Rigidbody2D>().isKinematic = true;
				this.GetComponent<Rigidbody2D>().Sleep();
				this.transform.rotation = Quaternion.identity;

				c.gameObject.GetComponent<BoxCollider2D>().enabled = false;
				if(gameManager.item_jump>0){
					c.gameObject.transform.parent.Find("_collision_skip").GetComponent<BoxCollider2D>().enabled = false;
				}
				
				if(_skipCount > 1){
					gameManager.currentScore+= _skipCount * gameManager.item_xtime;
					gameManager.levelManager.phraseExtraPoint(5);
				} else {
					gameManager.currentScore+=gameManager.item_xtime;
				}

				_skipCount=0;
			}
			
			// COLLIDE WITH BLOCK
			if(c.gameObject.tag == "BLOCK"){
				// Turning control off here blocks further collision handling, and waking the
				// non-kinematic body lets the player fall while checkRestart counts down.
				gameManager.ENABLE_CONTROL = false;
				gameManager.effectManager.instanciate_particleStars1(this.transform.position);
				this.GetComponent<Rigidbody2D>().isKinematic = false;
				this.GetComponent<Rigidbody2D>().WakeUp();	
				StartCoroutine(checkRestart());			
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D c) {
		// Unlike collisions, triggers are handled even when ENABLE_CONTROL is false.
		if(c.gameObject.tag == "SKIP"){
			if(gameManager.item_jump>0){
				gameManager.currentScore+= gameManager.item_xtime;
			} else {
				_skipCount++;
			}
		}
		
		if(c.gameObject.tag == "GEN"){
			Destroy(c.gameObject);
			gameManager.generateGroupBlock();
		}
		
		if(c.gameObject.tag == "COUNT"){
			if(gameManager.item_jump>0){ gameManager.lastGripPosition = c.gameObject; }
			Destroy(c.gameObject);
			gameManager.blocks_count++;
		}
		
		if(c.gameObject.tag == "RESET"){
			// RESET and FALLOUT each disable their own collider so they fire once; Reborn
			// re-enables both camera colliders.
			c.transform.GetComponent<BoxCollider2D>().enabled = false;
			this.GetComponent<Rigidbody2D>().isKinematic = true;
			gameManager.levelManager.RESTART();
		}
		
		if(c.gameObject.tag == "FALLOUT"){
			c.transform.GetComponent<BoxCollider2D>().enabled = false;
			gameManager.ENABLE_CONTROL = false;
			gameManager.effectManager.playAudio(1);
		}
		
		if(c.gameObject.tag == "item2x"){
			c.gameObject.SetActive(false);
			
			gameManager.effectManager.playAudio(6);
			// Each pickup doubles the multiplier again, so two pickups multiply it by four.
			gameManager.item_xtime *= 2;
		}
		
		if(c.gameObject.tag == "itemJump"){
			c.gameObject.SetActive(false);
			
			gameManager.effectManager.playAudio(6);
			gameManager.levelManager.phraseJump();
			// Jump pickups stack, adding a full item_jump_MAX to whatever time remains.
			gameManager.item_jump += gameManager.item_jump_MAX;
		}
		
		if(c.gameObject.tag == "itemLive"){
			c.gameObject.SetActive(false);
			
			gameManager.effectManager.playAudio(6);
			gameManager.item_lives += 1;
		}
	}
	
	/// <summary>
	/// Needs lastGripPosition to be set. Places the player 0.05 above it, re-enables its collider
	/// so it can be landed on again, subtracts one item_xtime and clears the jump and skip state
	/// before control returns.
	/// </summary>
	public void Reborn(){
		this.transform.position = gameManager.lastGripPosition.transform.position + new Vector3(0, 0.05f ,0);
		
		gameManager.lastGripPosition.GetComponent<BoxCollider2D>().enabled = true;
		gameManager.lastGripPosition = null;
		gameManager.currentScore-= gameManager.item_xtime;
		
		this.transform.rotation = Quaternion.identity;
		this.GetComponent<Rigidbody2D>().isKinematic = false;
		this.GetComponent<Rigidbody2D>().Sleep();
		transform.Find ("body").GetComponent<Animation>().Play ();
		
		_jumping = false;
		_skipCount=0;
		
		gameManager.ENABLE_CONTROL = true;
		
		GameObject.Find("/MainCamera").GetComponent<Transform>().Find("_fallout").GetComponent<BoxCollider2D>().enabled = true;
		GameObject.Find("/MainCamera").GetComponent<Transform>().Find("_reset").GetComponent<BoxCollider2D>().enabled = true;
	}

	public void Freeze(){
		this.GetComponent<Rigidbody2D>().isKinematic = false;
		this.GetComponent<Rigidbody2D>().Sleep();
		gameManager.ENABLE_CONTROL = false;
	}
	
	
	/// <summary>
	/// Polls once a second for up to eight seconds. The level restarts only if control is still off
	/// and neither the message box nor the rate box is visible; otherwise the loop stops early and
	/// nothing happens.
	/// </summary>
	IEnumerator checkRestart(){
		int _timer = 8;
		while(_timer>0){
			_timer--;
			yield return new WaitForSeconds(1);
			
			if(gameManager.ENABLE_CONTROL != false ||
				gameManager.msgBox._visible != false ||
				gameManager.rateBox != null && gameManager.rateBox._visible != false
			){
				break;
			}
		}
		
		if(gameManager.ENABLE_CONTROL == false &&
			gameManager.msgBox._visible == false &&
			(gameManager.rateBox == null || gameManager.rateBox._visible == false)
		){
			gameManager.levelManager.RESTART();
		}
	}
}
