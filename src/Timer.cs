/*
 * Counts whole seconds since Start, or since reset, and shows them as "m:ss" in an optional
 * TextMesh. Pause and resume keep the count continuous by shifting the start time forward by the
 * paused duration.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class Timer : MonoBehaviour
{
	public virtual void Start()
	{
		mStartTime = (int)Time.time;
		mActive = true;
	}

	public virtual void Update()
	{
		// The time and text update only when the whole-second value changes and the timer is
		// active.
		if(((mTime != ((int)Time.time - mStartTime)) && (mActive)))
		{
			mTime = ((int)Time.time - mStartTime);
			if((mTimeText != null))
			{
				mTimeText.text = getFormatedTime();
			}
		}
	}

	public virtual int getTime()
	{
		return mTime;
	}

	public virtual string getFormatedTime()
	{
		int mm = (mTime / 60);
		int ss = (mTime - (mm * 60));
		// Minutes are not capped. For example, 125 seconds shows as "2:05".
		string formatedTime = (mm + ":" + ((ss < 10) ? "0" : string.Empty) + ss);
		return formatedTime;
	}

	public virtual void pause()
	{
		mOffsetTime = (int)Time.time;
		mActive = false;
	}

	public virtual int resume()
	{
		// Worked example: started at 10, paused at 20 and resumed at 25 moves the start to 15, so
		// at 25 the count is still 10.
		mStartTime = mStartTime + ((int)Time.time - mOffsetTime);
		mActive = true;
		return ((int)Time.time - mOffsetTime);
	}

	public virtual void reset()
	{
		// Only the start time changes. mTime and the text stay as they are until the next Update,
		// and a paused timer stays paused: it starts from its pause time, so resume counts from 0.
		mStartTime = (mActive) ? (int)Time.time : mOffsetTime;
	}

	int mTime;
	int mStartTime;
	int mOffsetTime;
	bool mActive;
	public TextMesh mTimeText;
}
