/*
 * Lays out a level from a list of cells, placing one brick per cell in rows of nine. Bricks for
 * filled cells are kept and the others are discarded.
 */
using UnityEngine;

[System.Serializable]
public class LevelHandeler : MonoBehaviour
{
	public Brick mBrick;
	public Transform mExplosion;

	public void createLevel (UnityScript.Lang.Array map) {
		GameObject level = GameObject.Find ("Level");
	
		float x = mBrick.transform.position.x;
		float z = mBrick.transform.position.z;
		Vector3 s = mBrick.collider.bounds.size;

		for(int i=1;i<=map.length;i++) {
			var d = i-1;
			
			// Spawn brick
			Brick b = (Brick) Instantiate(mBrick, new Vector3(x, mBrick.transform.position.y, z), mBrick.transform.rotation);
			
			s = b.collider.bounds.size;
			// A step of 0.975 brick widths makes neighbours overlap slightly; after every ninth
			// brick x resets and z moves down one row.
			x += s.x * 0.975f;
			
			if(i%9 == 0 && i != 0 ) {
				x = mBrick.transform.position.x;
				z -= s.z * 0.975f;
			}
			
			// Insert level data
			if(map[d] != null)
			{
				int[] c = map[d] as int[];
				BallCollisionTracker explosion = null;
				
				// Explosion prefab
				if(c[0] == 3) {
					Transform ep = (Transform) Instantiate(mExplosion, b.transform.position, Quaternion.Euler(0, 0, 0));
					explosion = (BallCollisionTracker) ep.gameObject.GetComponent(typeof(BallCollisionTracker));
					explosion.transform.parent = b.transform;
				}
				
				b.initialize(c[0], c[1], c[2], explosion);
				
				b.transform.parent = level.transform;
			}
			
			// Bricks with no type will be deleted
			else
				Destroy(b.gameObject);
		}
	}
}
