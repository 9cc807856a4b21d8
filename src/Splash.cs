/*
 * Loads the "Menu" scene as soon as the object starts.
 */
using UnityEngine;

[System.Serializable]
public class Splash : MonoBehaviour
{
	public virtual void Start()
	{
		Application.LoadLevel("Menu");
	}
}
