/*
 * Keeps a list of the brick-tagged colliders inside this object's trigger volume, adding them on
 * enter and removing them on exit. Ball reads one as the fireball's blast area, and a type 3 Brick
 * reads one for its chain explosion.
 */
using System;

[Serializable]
public class BallCollisionTracker : UnityEngine.MonoBehaviour {
	private UnityScript.Lang.Array mCollisions;
	
	public BallCollisionTracker() {
		mCollisions = new UnityScript.Lang.Array();
	}
	
	public virtual void OnTriggerEnter (UnityEngine.Collider collider) {
		if (collider.tag=="Brick") {
			mCollisions.Add(collider);
		}
	}
	
	public virtual void OnTriggerExit (UnityEngine.Collider collider) {
		if (collider.tag=="Brick") {
			mCollisions.Remove(collider);
		}
	}
	
	public virtual UnityScript.Lang.Array getCollisions () {
		removeNulls();
		return mCollisions;
	}
	
	public virtual void removeNulls () {
		// Walks from the end so a removal does not shift entries still to be checked.
		for (int i = mCollisions.length - 1; i >= 0; i--) {
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(mCollisions[i], null)) {
				mCollisions.Remove(mCollisions[i]);
			}
		}
	}
}
