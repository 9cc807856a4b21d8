/*
 * Keeps the options panel in step with the settings: it swaps the music and SFX check buttons
 * between two materials and records matching flags, sets the login label from a login flag, and
 * greys the full-version entry once it is owned.
 */
using UnityEngine;

[System.Serializable]
public class OptionsMenu : MonoBehaviour {
	//The material of the music and sound buttons
	public Material mCheckedMaterial;
	public Material mUncheckedMaterial;
	
	//Attributes
	private bool mMusicChecked;
	private bool mSFXChecked;
	

	
	public virtual void Start () {
		// Needs an object named Preferences in the scene when this starts.
		var pref = (Preferences) GameObject.Find("Preferences").GetComponent(typeof(Preferences));
		if(pref.isFullVersion()){
			var p = (TextMesh)transform.Find("optionsGetFull").GetComponent(typeof(TextMesh));
			p.color = new Color(200/255f,200/255f,200/255f);
		}
	}
	
	//Toggle the music button
	public virtual void toggleMusic(bool b){
		// GameObject.Find only finds active objects, so this works only while the check button is
		// active; toggleSFX has the same need.
		var button = (Transform) GameObject.Find("checkMusic").GetComponent(typeof(Transform));
		if(b)
			button.renderer.material = mCheckedMaterial;
		else
			button.renderer.material = mUncheckedMaterial;
		mMusicChecked = b;
	}
	
	//Toggle the sfx button
	public virtual void toggleSFX(bool b){
		var button = (Transform) GameObject.Find("checkSFX").GetComponent(typeof(Transform));
		if(b)
			button.renderer.material = mCheckedMaterial;
		else
			button.renderer.material = mUncheckedMaterial;
		mSFXChecked = b;
	}

	public virtual bool isToggledMusic(){
		return mMusicChecked;
	}
	public virtual bool isToggledSFX(){
		return mSFXChecked;
	}

	
	//Toogle the content of the login button to login or logout 
	public virtual void toggleLoginOption(bool b) {
		var button = (TextMesh) transform.Find("optionsLogout").GetComponent(typeof(TextMesh));
		if(b)
			button.text = "Logout from Google";
		else
			button.text = "Login to Google";
	}
}
