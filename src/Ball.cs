/*
 * Drives one ball: until launched it follows the player object as a trigger, fire() sends it off,
 * and each collision re-aims its velocity away from near-flat angles. Each frame Update removes
 * the ball once it passes behind the player, eases its speed back to the default and ends fireball
 * mode when its time is up. Brick hits go through destroyBrick, which damages bricks through
 * Brick.removeHealth, chains the blasts of type 3 bricks recursively and may drop a powerup.
 * pause() and resume() bracket a frozen period, saving the velocity and pushing the fireball
 * deadline back.
 */
using System;

[Serializable]
public class Ball : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Fireball duration in seconds, compared against Time.time in Update.
	/// </summary>
	private int FIREBALL_CD;
	
	private float mSpeed;
	/// <summary>
	/// Speed the ball eases back to, copied from mSpeed in Awake.
	/// </summary>
	private float mDefaultSpeed;
	public float mStickyBallOffset;
	public float mBallScoreOffset;
	public BallCollisionTracker mFireballObject;
	public UnityEngine.Transform mExplosionPrefab;
	public UnityEngine.Transform mNormalTrail;
	public UnityEngine.Transform mFireTrail;
	public UnityEngine.Material mNormalMaterial;
	public UnityEngine.Material mFireballMaterial;
	public UnityEngine.Transform[] mPowers;
	
	public Ball() {
		FIREBALL_CD = 10;
		mSpeed = 8;
	}
	 /*		
	*
	*		Variables
	*
	*/
	private Player mPlayer;
	private GameHandeler mGameHandeler;
	private Preferences mPreferences;
	private bool mActive;
	private UnityEngine.Vector3 mLastVelocity;
	private bool mFireball;
	private bool mPaused;
	/// <summary>
	/// Whole second, truncated from Time.time, at which fireball mode was last switched; resume()
	/// moves it forward.
	/// </summary>
	private long mFireballTimer;
	 /*		
	*		
	*		Standards
	*		
	*/
	public virtual void Awake () {
		mDefaultSpeed = mSpeed;
		setActive(false);
		setFireball(false);
		mPlayer = (Player)UnityEngine.GameObject.Find("Player").GetComponent(typeof(Player));
	}
	
	public virtual void Start () {
		mGameHandeler = (GameHandeler)UnityEngine.GameObject.Find("GameHandeler").GetComponent(typeof(GameHandeler));
		mPreferences = (Preferences)UnityEngine.GameObject.Find("Preferences").GetComponent(typeof(Preferences));
	}
	
	public virtual void Update () {
		if (mPaused) {
			return;
		}
		// The ball is lost once its z falls below the player's z plus mBallScoreOffset; the rest
		// of Update still runs because Destroy only takes effect at the end of the frame.
		if (transform.position.z < mPlayer.transform.position.z + mBallScoreOffset) {
			die();
		}
		if (!mActive) {
			followPlayer();
		}
		// Example: fireball turned on at Time.time 12.7 stores 12, so it ends on the first frame
		// after 22.
		if (mFireball && UnityEngine.Time.time > FIREBALL_CD + mFireballTimer) {
			setFireball(false);
		}
		updateSpeed();
	}
	
	/*		
	*	// Functions
	*
	*
	*	Velocity
	*
	*/
	public virtual void setVelocity (double rotation, bool init) {
		// The angle is in radians from +x in the x-z plane, and the result always has length
		// mSpeed, which is how speed changes reach the rigidbody.
		float vx = UnityEngine.Mathf.Cos((float)rotation)*mSpeed;
		float vz = UnityEngine.Mathf.Sin((float)rotation)*mSpeed;
		// When init is false the ball keeps its current z direction, so a ball moving toward
		// negative z has vz negated.
		if (!init) {
			if (rigidbody.velocity.z < 0) {
				vz *= -1;
			}
		}
		// Rigidbody.velocity returns a copy, so the copy is changed and written back.
		UnityEngine.Vector3 velocity = rigidbody.velocity;
		velocity.x = vx;
		velocity.z = vz;
		rigidbody.velocity = velocity;
	}
	
	public virtual void pause () {
		// Saved so resume() can restore the exact motion.
		mLastVelocity = rigidbody.velocity;
		rigidbody.velocity = UnityEngine.Vector3.zero;
		mPaused = true;
	}
	
	public virtual void resume (int timeDiff) {
		rigidbody.velocity = mLastVelocity;
		if (mFireball) {
			// Adding timeDiff to the start time keeps paused time from counting toward
			// FIREBALL_CD.
			mFireballTimer += timeDiff;
		}
		mPaused = false;
	}
	
	public virtual void OnCollisionEnter (UnityEngine.Collision collision) {
		if (mPaused) {
			return;
		}
		if (collision.transform.tag=="Brick") {
			// A fireball breaks every active brick inside the fireball trigger volume and passes
			// explosion true, so type 2 bricks break as well; otherwise only the brick that was
			// hit takes damage.
			if (mFireball) {
				UnityEngine.Object.Instantiate(mExplosionPrefab, transform.position, mExplosionPrefab.rotation);
				UnityScript.Lang.Array collisions = mFireballObject.getCollisions();
				for (int i = 0; i < collisions.length; i++) {
					UnityEngine.Collider col = (UnityEngine.Collider)collisions[i];
					// A brick that an explosive brick's chain already broke this frame is skipped.
					if (col != null && ((Brick)col.gameObject.GetComponent(typeof(Brick))).isActive()) {
						destroyBrick(col.transform, true);
					}
				}
				mGameHandeler.playSound(3);
			}
			else {
				destroyBrick(collision.transform, false);
			}
		}
		// Runs after every collision, brick or not, to re-aim the bounce.
		updateVelocity();
	}
	
	public virtual void destroyBrick (UnityEngine.Transform brickTransform, bool explosion) {
		Brick brick = (Brick)brickTransform.gameObject.GetComponent(typeof(Brick));
		// Type 2 bricks take no damage from plain hits, only from explosions.
		if (brick.getType()!=2 || explosion) {
			if (brick.getType()==3) {
				UnityEngine.Object.Instantiate(mExplosionPrefab, brickTransform.position, mExplosionPrefab.rotation);
				// Marked inactive before the chain so neighbours that list this brick in their own
				// trackers do not recurse back into it.
				brick.setActive(false);
				UnityScript.Lang.Array collisions = brick.getCollisions();
				for (int i = 0; i < collisions.length; i++) {
					UnityEngine.Collider col = (UnityEngine.Collider)collisions[i];
					if (col != null) {
						Brick colBrick = (Brick)col.gameObject.GetComponent(typeof(Brick));
						if (colBrick.isActive() && brickTransform != col.transform) {
							destroyBrick(col.transform, true);
						}
					}
				}
				mGameHandeler.playSound(3);
			}
			// True once health reaches zero; a type 3 brick always reaches zero on its first hit.
			if (brick.removeHealth(1)) {
				// Range(1, 100) yields 1 to 99, so 14 in 99 breaks drop a powerup, and 74 in 99 of
				// those come from the normal list.
				if (UnityEngine.Random.Range(1, 100) < 15) {
					int powerUp;
					if (UnityEngine.Random.Range(1, 100) < 75) {
						int[] normalPowerups = mGameHandeler.getNormalPowerups();
						powerUp = normalPowerups[UnityEngine.Random.Range(0, normalPowerups.Length)];
					}
					else {
						int[] rarePowerups = mGameHandeler.getRarePowerups();
						powerUp = rarePowerups[UnityEngine.Random.Range(0, rarePowerups.Length)];
					}
					// Powerup ids are counted from 1, while mPowers is indexed from 0.
					powerUp--;
					UnityEngine.Transform parent = (UnityEngine.Transform)UnityEngine.GameObject.Find("Powerups").GetComponent(typeof(UnityEngine.Transform));
					UnityEngine.Vector3 size = brick.getSize();
					// Spawned a quarter of the brick's height above its centre and parented under
					// the Powerups object.
					UnityEngine.Vector3 pos = new UnityEngine.Vector3(brickTransform.position.x, brickTransform.position.y+size.y/4, brickTransform.position.z);
					UnityEngine.Transform powerup = (UnityEngine.Transform)UnityEngine.Object.Instantiate(mPowers[powerUp], pos, mPowers[powerUp].transform.rotation);
					powerup.transform.parent = parent;
				}
				mGameHandeler.checkRemainingBricks();
				mGameHandeler.playSound(2);
			}
			else {
				mGameHandeler.playSound(1);
			}
		}
	}
	
	public virtual void updateVelocity () {
		if (mPaused) {
			return;
		}
		// Angles within this band of 0, π or −π are turned π/4 away from that direction; for
		// example 0.03 rad becomes about 0.815 rad.
		float angleOffset = 0.05711987f;
		float angle = UnityEngine.Mathf.Atan2(rigidbody.velocity.z, rigidbody.velocity.x);
		if (angle > 0 && angle < angleOffset)
			angle += UnityEngine.Mathf.PI / 4;
		else if (angle < UnityEngine.Mathf.PI && angle > UnityEngine.Mathf.PI - angleOffset)
			angle -= UnityEngine.Mathf.PI / 4;
		else if (angle < 0 && angle > -angleOffset)
			angle -= UnityEngine.Mathf.PI / 4;
		else if (angle > -UnityEngine.Mathf.PI && angle < -UnityEngine.Mathf.PI + angleOffset)
			angle += UnityEngine.Mathf.PI / 4;
		// init is true because Atan2 already gives the angle the right z sign.
		setVelocity(angle, true);
	}
	
	public virtual void updateSpeed () {
		// Speed drifts toward the default at 0.2 units per second.
		float lerpSpeed = 0.2f*UnityEngine.Time.deltaTime;
		if (mSpeed > mDefaultSpeed) {
			addSpeed(-lerpSpeed);
		}
		else if (mSpeed < mDefaultSpeed) {
			addSpeed(lerpSpeed);
		}
	}
	
	public virtual void addSpeed (float s) {
		mSpeed += s;
		// Speed is clamped to 4..16 and snaps to the default when within 0.2 of it, so the easing
		// in updateSpeed comes to rest; for example 8.15 becomes 8 when the default is 8.
		if (mSpeed > 16) {
			mSpeed = 16;
		}
		if (mSpeed < 4) {
			mSpeed = 4;
		}
		if (mSpeed > mDefaultSpeed - 0.2f && mSpeed < mDefaultSpeed + 0.2f) {
			mSpeed = mDefaultSpeed;
		}
		// Reapplies the velocity so the new speed takes effect at once.
		updateVelocity();
	}
	
	/*		
	*
	*		Functions
	*
	*/
	public virtual void fire () {
		setActive(true);
		float offset = 0.174532935f;
		offset *= UnityEngine.Random.Range(0, 2)!=0?-1:1; // either 10 or -10 degrees
		// π/2 aims the launch along +z, tilted by the random offset.
		setVelocity(UnityEngine.Mathf.PI / 2+offset, false);
	}
	
	public virtual void die () {
		UnityEngine.Object.Destroy(gameObject);
		// Tells GameHandeler that one fewer ball is in play.
		mGameHandeler.addBallsActive(-1);
	}
	
	public virtual void touchClick () {
		if (!mActive) fire();
	}
	
	public virtual void setActive (bool b) {
		mActive = b;
		rigidbody.velocity = UnityEngine.Vector3.zero;
		// While inactive the ball is a trigger and produces no physical collisions as it follows
		// the player; velocity is zeroed either way, and fire() sets it afterwards.
		transform.collider.isTrigger = !b;
		hideTrails(!b);
	}
	
	public virtual bool isActive () {
		return mActive;
	}
	
	public virtual void setFireball (bool b) {
		// The fireball's trigger volume is enabled only during fireball mode.
		mFireballObject.gameObject.SetActive(b);
		mFireball = b;
		setFireTrail(b);
		if (b) {
			renderer.material = mFireballMaterial;
		}
		else {
			renderer.material = mNormalMaterial;
		}
		mFireballTimer = (long)UnityEngine.Time.time;
	}
	
	public virtual bool isFireball () {
		return mFireball;
	}
	
	public virtual void followPlayer () {
		UnityEngine.Vector3 position = transform.position;
		position.x = mPlayer.transform.position.x;
		// Keeps the ball at the player's x and mStickyBallOffset below its z, leaving y unchanged.
		position.z = mPlayer.transform.position.z - mStickyBallOffset;
		transform.position = position;
	}
	
	public virtual void setFireTrail (bool b) {
		mFireTrail.gameObject.SetActive(b);
		mNormalTrail.gameObject.SetActive(!b);
	}
	
	public virtual void removeBuffs () {
		// Resets both the speed and the fireball effect in one call.
		mSpeed = mDefaultSpeed;
		updateVelocity();
		setFireball(false);
	}
	
	public virtual void hideTrails (bool b) {
		// b true hides the Trails child and b false shows it.
		transform.Find("Trails").gameObject.SetActive(!b);
	}
}
