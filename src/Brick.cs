/*
 * Holds one brick's type, colour and health and reacts to hits passed in by Ball. initialize must
 * run first: it finds the mesh and shadow children, fetches a material set for the colour, keeps
 * the collision tracker for type 3 and hides type 4. removeHealth then lowers health, swaps
 * materials as damage grows, reveals a hidden brick and destroys the brick at zero.
 */
using System;

[Serializable]
public class Brick : UnityEngine.MonoBehaviour {
	public int mType;
	public int mColor;
	public int mHealth;
	private int mCurrentHealth;
	public UnityEngine.Transform mBreakParticle;
	
	public Brick() {
		mActive = true;
	}
	 /*		
	*
	*		Variables
	*
	*/
	private UnityEngine.Transform mMesh;
	private UnityEngine.Transform mShadow;
	private BallCollisionTracker mCollisions;
	private bool mActive;
	private bool mInvisible;
	private UnityEngine.Material[] mMaterials;
	private UnityEngine.Vector3 mSize;
	public virtual void initialize (int pType, int pColor, int pHealth, BallCollisionTracker pCollisions) {
		mMesh = transform.Find("mesh");
		mShadow = transform.Find("shadow");
		mHealth = pHealth;
		mCurrentHealth = mHealth;
		mType = pType;
		mColor = pColor;
		// Type 3 always uses colour -1, and any other type given -1 falls back to colour 0.
		if (mType == 3) {
			mColor = -1;
		}
		if (mColor == -1 && mType != 3) {
			mColor = 0;
		}
		// Set material
		MaterialHandeler matHandeler = (MaterialHandeler)UnityEngine.GameObject.Find("GameHandeler").GetComponent("MaterialHandeler");
		mMaterials = matHandeler.getMaterials(mColor);
		mMesh.renderer.material = mMaterials[0];
		if (mType == 3) {
			mCollisions = pCollisions;
		}
		// Hide
		if (mType == 4) {
			setInvisible(true);
		}
		mSize = collider.bounds.size;
	}
	
	public virtual int getType () {
		return mType;
	}
	
	public virtual UnityScript.Lang.Array getCollisions () {
		return mCollisions.getCollisions();
	}
	
	public virtual void setActive (bool b) {
		mActive = b;
	}
	
	public virtual bool isActive () {
		return mActive;
	}
	
	public virtual bool removeHealth (int n) {
		if (mType == 3) {
			mCurrentHealth = 0;
		}
		else { 
			mCurrentHealth -= n;
		}
		if (mCurrentHealth <= 0) {
			mCurrentHealth = 0;
			// Destroy is deferred to the end of the frame, so the material and visibility updates
			// below still run.
			destroyMe();
		}
		float healthPercent = (float)mCurrentHealth/(float)mHealth;
		int healthState = 1;
		// Example with health 4: one hit leaves 3, so state 2 shows mMaterials[1]; two hits leave
		// 2/4 = 0.5, so nothing changes; three hits leave 0.25, which shows mMaterials[2].
		if (mCurrentHealth == mHealth-1)
			healthState = 2;
		if (healthPercent < 0.5f)
			healthState = 3;
		if (mType != 3 && mColor != -1) {
			if (healthState == 2) {
				mMesh.renderer.material = mMaterials[1];
			}
			else if (healthState == 3) {
				mMesh.renderer.material = mMaterials[2];
			}
		}
		if (mInvisible)
			setInvisible(false);
		return mCurrentHealth == 0;
	}
	
	public virtual void destroyMe () {
		mActive = false;
		if (mType != 3) {
			// The particle appears at the brick's x and z but at the prefab's own height, tinted
			// with the base material; type 3 bricks get no particle here because Ball spawns their
			// explosion.
			UnityEngine.Transform particle = (UnityEngine.Transform)UnityEngine.Object.Instantiate(mBreakParticle, new UnityEngine.Vector3(transform.position.x, mBreakParticle.transform.position.y, transform.position.z), mBreakParticle.transform.rotation);
			particle.particleSystem.renderer.material = mMaterials[0];
		}
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public virtual void setInvisible (bool b) {
		mMesh.renderer.enabled = !b;
		mShadow.renderer.enabled = !b;
		mInvisible = b;
	}
	
	public virtual int getHealth () {
		return mHealth;
	}
	
	public virtual bool isInvisible () {
		return mInvisible;
	}
	
	public virtual int getCurrentHealth () {
		return mCurrentHealth;
	}
	
	public virtual UnityEngine.Vector3 getSize () {
		return mSize;
	}
}
