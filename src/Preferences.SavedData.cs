/*
 * Loads and persists the player's progress, lives, records and settings through PlayerPrefs, and
 * mirrors every value in fields so reads never touch storage. generateSavedData must run first: it
 * sizes the per-difficulty arrays and fills them, and every getter and setter indexes those
 * arrays. saveData is the main write path. It stores a level's completion and best time, then
 * recomputes the difficulty's record from all levels and passes it to setHighscores, which also
 * posts a leaderboard score. resetData clears progress per difficulty with rules that differ for
 * each of the three difficulties.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class Preferences : MonoBehaviour
{
	public virtual void generateLevels()
	{
		// 100 levels, built the same way at every start. Each level is an Array of slots, nine to
		// a row, each null (no brick) or {type, colour, health}: type 1 plain, 2 steel, 3
		// explosive, 4 hidden; colour 0 to 8. Level n has 1 + (n - 1) / 10 rows and its health
		// grows every 25 levels; gaps come in from level 3, hidden bricks from 5, steel in the
		// last row from 10 and explosive bricks from 15. Slot 1 of the first row is always a
		// plain brick, so every level has one brick that must break.
		mLevels = new Array();
		for(int n = 1; (n <= 100); n++)
		{
			Array level = new Array();
			int rows = (1 + ((n - 1) / 10));
			for(int row = 0; (row < rows); row++)
			{
				for(int slot = 0; (slot < 9); slot++)
				{
					int type = 1;
					if(((n >= 3) && (((slot + row + n) % 7) == 0) && !((row == 0) && (slot == 1))))
					{
						level.Add(null);
						continue;
					}
					if(((n >= 5) && (((slot + (2 * row)) % 5) == 4)))
					{
						type = 4;
					}
					if(((n >= 10) && (row == (rows - 1)) && ((slot % 4) == 2)))
					{
						type = 2;
					}
					if(((n >= 15) && (((slot + row) % 6) == 3)))
					{
						type = 3;
					}
					int health = (1 + ((n - 1) / 25) + ((((row % 2) == 1) && (n >= 20)) ? 1 : 0));
					level.Add(new int[]{type, ((row + (slot / 3) + n) % 9), health});
				}
			}
			mLevels.Add(level);
		}
	}

	public virtual void generateSavedData() 
	{
		// The array is indexed as [difficulty, zero-based level, slot], where slot 0 is a
		// completion flag (1 = done) and slot 1 is the best time. Storage keys follow the same
		// pattern, so difficulty 1, level 5, slot 1 is stored under "1-4-1".
		mSavedData = new int[3, getLevelAmount(), 2];
		mLife = new int[3];
		mHighscores = new int[3, 2];
		{
			for(int diff = 0; (diff < 3); diff++)
			{
				for(int lvl = 0; (lvl < getLevelAmount()); lvl++)
				{
					mSavedData[diff, lvl, 0] = PlayerPrefs.GetInt((diff + "-" + lvl + "-" + 0));
					mSavedData[diff, lvl, 1] = PlayerPrefs.GetInt((diff + "-" + lvl + "-" + 1));
				}
			}
		}
		{
			for(int i = 0; (i < 3); i++)
			{
				mLife[i] = PlayerPrefs.GetInt((i + "-life"));
				// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run, or with any
				// non-positive stored count, lives reset to DEFAULT_LIFE and that value is written
				// back.
				if((mLife[i] <= 0))
				{
					setLife(i, DEFAULT_LIFE);
				}
			}
		}
		{
			for(int i = 0; (i < 3); i++)
			{
				mHighscores[i, 0] = PlayerPrefs.GetInt((i + "-highscores-" + 0));
				mHighscores[i, 1] = PlayerPrefs.GetInt((i + "-highscores-" + 1));
			}
		}
		// The three sound flags are stored inverted: 0, including a missing key, means on, and 1
		// means off. This makes sound default to enabled. The matching setters write the same
		// inverted value.
		mMusicActivated = (PlayerPrefs.GetInt("music") == 0);
		mSFXActivated = (PlayerPrefs.GetInt("sfx") == 0);
		mMasterSoundActivated = (PlayerPrefs.GetInt("masterSound") == 0);
		mHasRated = (PlayerPrefs.GetInt("hasRated") == 1);
		mMenuTimesShowed = PlayerPrefs.GetInt("menushowed");
	}

	public virtual int[,,] getSavedData()
	{
		return mSavedData;
	}

	public virtual Array getLevel(int n)
	{
		// n is one-based, so level 1 reads mLevels[0].
		return (Array)mLevels[(n - 1)];
	}

	public virtual int getLevelAmount()
	{
		return mLevels.length;
	}

	public virtual void setCurrentLevel(int n)
	{
		mCurrentLevel = n;
		// Only the upper bound is clamped. A value of 0 or below is kept as given.
		if((mCurrentLevel > getLevelAmount()))
		{
			mCurrentLevel = getLevelAmount();
		}
	}

	public virtual int getCurrentLevel()
	{
		return mCurrentLevel;
	}

	public virtual void setCurrentDifficulty(int n)
	{
		mCurrentDifficulty = n;
	}

	public virtual int getCurrentDifficulty()
	{
		return mCurrentDifficulty;
	}

	public virtual string getFormatedTime(int time)
	{
		string formatedTime = null;
		// Worked example: 3725 seconds gives hh=1, mm=(3725-3600)/60=2 and ss=5, which formats as
		// "01:02:05". Zero or a negative time formats as "-:--".
		if((time > 0))
		{
			int hh = (time / (60 * 60));
			int mm = ((time - (hh * 60 * 60)) / 60);
			int ss = (time - ((hh * (60 * 60)) + (mm * 60)));
			formatedTime = (((hh < 10) ? "0" : string.Empty) + hh + ":" + ((mm < 10) ? "0" : string.Empty) + mm + ":" + ((ss < 10) ? "0" : string.Empty) + ss);
		}
		else
		{
			formatedTime = "-:--";
		}
		return formatedTime;
	}

	public virtual void saveData(int diff, int lvl, bool completed, int time, bool force)
	{
		mSavedData[diff, (lvl - 1), 0] = (completed) ? 1 : 0;
		PlayerPrefs.SetInt((((diff + "-") + (lvl - 1)) + "-") + 0, (completed) ? 1 : 0);
		// A new time is written when forced, when it beats the stored time, or when the stored
		// time is 0, meaning no time is recorded yet. The completion flag above is always
		// overwritten, even with false.
		if((((force || (time < getTime(diff, lvl))) || (getTime(diff, lvl) == 0))))
		{
			mSavedData[diff, (lvl - 1), 1] = time;
			PlayerPrefs.SetInt((((diff + "-") + (lvl - 1)) + "-") + 1, time);
		}
		setHighscores(diff, (getLastLevel(diff) - 1), getTotalTime(diff));
	}

	public virtual void setLife(int diff, int n)
	{
		mLife[diff] = n;
		PlayerPrefs.SetInt((diff + "-life"), n);
	}

	public virtual int getLife(int diff)
	{
		return mLife[diff];
	}

	public virtual int getLastLevel(int diff)
	{
		// The result is one more than the number of completed levels, counted anywhere in the
		// list. With 3 levels done it returns 4.
		int lvl = 1;
		{
			for(int i = 0; (i < getLevelAmount()); i++)
			{
				if((mSavedData[diff, i, 0] == 1))
				{
					lvl++;
				}
			}
		}
		return lvl;
	}

	public virtual int getTotalTime(int diff)
	{
		int timer = 0;
		{
			for(int i = 0; (i < getLevelAmount()); i++)
			{
				timer += mSavedData[diff, i, 1];
			}
		}
		return timer;
	}

	public virtual void resetData(int diff)
	{
		// The record is taken from the current progress before anything is cleared. Difficulty 0
		// keeps its progress and only gets its lives restored.
		setHighscores(diff, (getLastLevel(diff) - 1), getTotalTime(diff));
		if((diff != 0))
		{
			int startLevel = 0;
			if((diff == 1))
			{
				// Medium keeps whole blocks of ten. For example, getLastLevel 27 gives a
				// startLevel of 20, so levels 21 and up are cleared, with force=true resetting
				// their times to 0.
				startLevel = (((getLastLevel(diff) - 1) / 10) * 10);
			}
			for(int i = startLevel; (i < getLevelAmount()); i++)
			{
				saveData(diff, (i + 1), false, 0, true);
			}
		}
		setLife(diff, DEFAULT_LIFE);
	}

	public virtual void addLeaderboardScore(int diff, int lvl, int time)
	{
		if(!(GPGS.IsLoggedIn()))
		{
			return;
		}
		string s = string.Empty;
		// Worked example: 12 levels with 3500 seconds total scores 12*1000-3500=8500. A result
		// below zero is posted as 0. A difficulty outside 0–2 leaves s empty.
		long result = (lvl * 1000 - time);
		if((result < 0))
		{
			result = 0;
		}
		if((diff == 0))
		{
			s = "easy";
		}
		if((diff == 1))
		{
			s = "medium";
		}
		if((diff == 2))
		{
			s = "hard";
		}
		GPGS.AddLeaderboardScore(("leaderboard_" + s), result);
	}

	public virtual int getTime(int diff, int lvl)
	{
		return mSavedData[diff, (lvl - 1), 1];
	}

	public virtual int getLevelRecord(int diff)
	{
		// Returns 0 when generateSavedData has not run yet.
		return (((mHighscores == null)) ? 0 : mHighscores[diff, 0]);
	}

	public virtual int getTimeRecord(int diff)
	{
		return (((mHighscores == null)) ? 0 : mHighscores[diff, 1]);
	}

	/// <summary>
	/// Returns the elements of a that do not appear in b, in their original order. Duplicates in a
	/// are kept, and each kept element is printed.
	/// </summary>
	public virtual int[] arrayDifference(int[] a, int[] b)
	{
		print("s");
		Array result = new Array();
		{
			for(int i = 0; (i < a.Length); i++)
			{
				bool notInB = true;
				{
					for(int j = 0; (j < b.Length); j++)
					{
						if((a[i] == b[j]))
						{
							notInB = false;
						}
					}
				}
				if(notInB)
				{
					print(a[i]);
					result.Add(a[i]);
				}
			}
		}
		return (int[])result.ToBuiltin(typeof(int));
	}

	public virtual void setHighscores(int diff, int lvl, int time)
	{
		// A record only goes up: more levels, or as many in less time. The progress that resetData
		// clears is lower, so it keeps the record.
		if((lvl < mHighscores[diff, 0]) || ((lvl == mHighscores[diff, 0]) && (time > mHighscores[diff, 1])))
		{
			return;
		}
		mHighscores[diff, 0] = lvl;
		mHighscores[diff, 1] = time;
		PlayerPrefs.SetInt((diff + "-highscores-" + 0), lvl);
		PlayerPrefs.SetInt((diff + "-highscores-" + 1), time);
		addLeaderboardScore(diff, lvl, time);
	}

	public virtual void setMusicActivated(bool b)
	{
		mMusicActivated = b;
		PlayerPrefs.SetInt("music", (b) ? 0 : 1);
	}

	public virtual void setSFXActivated(bool b)
	{
		mSFXActivated = b;
		PlayerPrefs.SetInt("sfx", (b) ? 0 : 1);
	}

	public virtual bool isMusicActivated()
	{
		return mMusicActivated;
	}

	public virtual bool isSFXActivated()
	{
		return mSFXActivated;
	}

	public virtual bool isFullVersion()
	{
		return mFullVersion;
	}

	public virtual int getMenuTimesShowed()
	{
		return mMenuTimesShowed;
	}

	public virtual void setMenuTimesShowed(int n)
	{
		mMenuTimesShowed = n;
		PlayerPrefs.SetInt("menushowed", n);
	}

	public virtual bool getMasterSoundActivated()
	{
		return mMasterSoundActivated;
	}

	public virtual void setMasterSoundActivated(bool b)
	{
		mMasterSoundActivated = b;
		PlayerPrefs.SetInt("masterSound", (b) ? 0 : 1);
	}

	public virtual void setHasRated(bool b)
	{
		mHasRated = b;
		// Unlike the sound flags, this flag stores 1 for true.
		PlayerPrefs.SetInt("hasRated", (b) ? 1 : 0);
	}

	public virtual bool getHasRated()
	{
		return mHasRated;
	}

	public virtual int getMenuTimesShowedSession()
	{
		return mMenuTimesShowedSession;
	}

	public virtual void setMenuTimesShowedSession(int n)
	{
		// Kept only in memory, so the count starts again at 0 in each run.
		mMenuTimesShowedSession = n;
	}
}
