/*
 * Drops a power-up toward the paddle along -z at 5 units per second and removes it once it falls
 * half a unit past the paddle's z; the paddle reads its kind through getType.
 */
using System;
using UnityEngine;

[Serializable]
public class Powerup : MonoBehaviour
{
	public int mType;

	private Player mPlayer;

	private float mSpeed;

	private bool mPaused;

	public virtual void Start()
	{
		mSpeed = 5f;
		// Needs a scene object named Player that carries a Player component.
		mPlayer = (Player)GameObject.Find("Player").GetComponent(typeof(Player));
	}

	public virtual void Update()
	{
		if (!mPaused)
		{
			float num = transform.position.z - mSpeed * Time.deltaTime;
			Vector3 position = transform.position;
			position.z = num;
			transform.position = position;
			if (!(transform.position.z >= mPlayer.transform.position.z - 0.5f))
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	public virtual int getType()
	{
		return mType;
	}

	public virtual void pause()
	{
		mPaused = true;
	}

	public virtual void resume()
	{
		mPaused = false;
	}
}
