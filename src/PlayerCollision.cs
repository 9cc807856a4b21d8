/*
 * Passes this object's collision and trigger enter events on to mPlayer's collision and
 * triggerCollision.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerCollision : MonoBehaviour
{
	public Player mPlayer;

	public virtual void OnCollisionEnter(Collision collision)
	{
		mPlayer.collision(collision);
	}

	public virtual void OnTriggerEnter(Collider collision)
	{
		mPlayer.triggerCollision(collision);
	}
}
