/*
 * Shows frames per second in a GUIText: Update counts frames, and once Time.time is a second past
 * the stored whole-second mark, the count becomes the FPS and starts again, with the running count
 * displayed beside it.
 */
using System;

[Serializable]
public class Debug : UnityEngine.MonoBehaviour {
	private int mFPS;
	private int mFPSCounter;
	private long mFPSTimer;
	public virtual void Update () {
		mFPSCounter++;
		if (UnityEngine.Time.time >= mFPSTimer + 1) {
			mFPS = mFPSCounter;
			mFPSCounter = 0;
			mFPSTimer = (long)UnityEngine.Time.time;
		}
		guiText.text = "FPS: " + mFPS + " (" + mFPSCounter + ")";
	}
}
