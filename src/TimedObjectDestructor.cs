/*
 * Destroys its GameObject timeOut seconds after Awake, which defaults to 1 second. If
 * detachChildren is set, the children are unparented first so they survive.
 */
using UnityEngine;

[System.Serializable]
public class TimedObjectDestructor : MonoBehaviour
{
	public TimedObjectDestructor() {
		timeOut = 1;

	}

	public virtual void Awake()
	{
		Invoke("DestroyNow", timeOut);
	}

	public virtual void DestroyNow()
	{
		if(detachChildren)
		{
			transform.DetachChildren();
		}
		DestroyObject(gameObject);
	}

	public float timeOut;
	public bool detachChildren;
}
