/*
 * Moves the object toward the camera until z reaches -5, then shows the loading text and loads the
 * "Menu" scene once.
 */
using UnityEngine;

[System.Serializable]
public class SplashLight : MonoBehaviour
{
	public virtual void Start()
	{
		mState = 0;
		mLoadingText.gameObject.SetActive(false);
	}

	public virtual void Update()
	{
		if((mState == 0))
		{
			if((transform.position.z > -5))
			{
				// At 1.5 units per second, starting from z=0 takes about 3.3 seconds.
				transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.z - 1.5f * Time.deltaTime));
			}
			else
			{
				// Setting state 1 stops all further movement and prevents the load from being
				// requested again.
				mState = 1;
				mLoadingText.gameObject.SetActive(true);
				Application.LoadLevel("Menu");
			}
		}
	}

	int mState;
	public TextMesh mLoadingText;
}
