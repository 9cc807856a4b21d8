/*
 * Moves a paddle along x to follow the mouse, clamped between the bounds, and applies the ball
 * bounces and power-ups that PlayerCollision passes to collision and triggerCollision. The pad's
 * width lives in mCenterPad's z scale. resize clamps and snaps it, resizeOverTime eases it back
 * toward the starting value each frame, and updateSize reads the width back into mSize, which both
 * the clamping and the bounce angle use. Magnetic mode is timed by comparing mMagneticTimer with
 * Time.time, and pause and resume freeze the paddle and push that timer forward.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Player : MonoBehaviour
{
	/// <summary>
	/// Seconds that magnetic mode lasts, checked against Time.time in Update.
	/// </summary>
	public int MAGNETIC_CD = 10;

	public float BOUNDS_LEFT = 4f;

	public float BOUNDS_RIGHT = -4f;

	public Camera mCamera;

	public GameHandeler mGameHandeler;

	public Transform mCenterPad;

	public Transform mLeftPadEdge;

	public Transform mRightPadEdge;

	public Transform mMagneticObject;

	private Vector3 mScreenPoint;

	private Vector3 mSize;

	private float mDefaultSize;

	private bool mPaused;

	private bool mMagnetic;

	/// <summary>
	/// Whole seconds of Time.time when magnetic mode started; the cast drops the fraction, so the
	/// mode can end up to a second sooner than MAGNETIC_CD after it began.
	/// </summary>
	private long mMagneticTimer;

	public virtual void Start()
	{
		mMagneticObject.gameObject.SetActive(false);
		// Cached so Update converts the mouse position at the paddle's own depth from the camera.
		mScreenPoint = mCamera.WorldToScreenPoint(transform.position);
		// The starting z scale is the width that resize snaps to and resizeOverTime returns to.
		mDefaultSize = mCenterPad.localScale.z;
		updateSize();
	}

	public virtual void Update()
	{
		// While paused, the paddle ignores the mouse, and neither the magnet timer check nor the
		// resizing advances.
		if (mPaused)
		{
			return;
		}
		Vector3 mouse = Input.mousePosition;
		// Only the x of the mouse's world point is used; the paddle's y and z stay put.
		float x = mCamera.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, mScreenPoint.z)).x;
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
		// BOUNDS_RIGHT is below BOUNDS_LEFT, so the pad's x is kept between BOUNDS_RIGHT and
		// BOUNDS_LEFT, its half-width inside; with defaults and a 2-wide pad, between -3 and 3.
		if (transform.position.x > BOUNDS_LEFT - mSize.x / 2f)
		{
			position = transform.position;
			position.x = BOUNDS_LEFT - mSize.x / 2f;
			transform.position = position;
		}
		if (transform.position.x < BOUNDS_RIGHT + mSize.x / 2f)
		{
			position = transform.position;
			position.x = BOUNDS_RIGHT + mSize.x / 2f;
			transform.position = position;
		}
		// For example, if the mode started at 12, it ends on the first frame after Time.time
		// passes 22.
		if (mMagnetic && Time.time > MAGNETIC_CD + mMagneticTimer)
		{
			setMagnetic(false);
		}
		resizeOverTime();
	}

	public virtual void collision(Collision collision)
	{
		if (collision.transform.tag == "Ball")
		{
			Ball ball = (Ball)collision.transform.gameObject.GetComponent(typeof(Ball));
			// Starts true; in magnetic mode, any non-null inactive ball flips it, since an
			// inactive ball counts as one already held on the pad.
			bool noBallHeld = true;
			if (mMagnetic)
			{
				Ball[] balls = mGameHandeler.getBalls();
				for (int i = 0; i < balls.Length; i++)
				{
					if (balls[i] != null && !balls[i].isActive())
					{
						noBallHeld = false;
					}
				}
			}
			// Bounces unless magnetic with no ball held, so only one ball is caught at a time
			// while the others bounce.
			if (!mMagnetic || !noBallHeld)
			{
				ContactPoint contactPoint = collision.contacts[0];
				// hitOffset is the signed hit offset from centre in half-widths, positive left of
				// centre; about -1 to 1 at the edges.
				float hitOffset = (transform.position.x - contactPoint.point.x) / (mSize.x / 2f);
				// 60 degrees in radians, the widest deflection from straight up.
				float maxAngle = 60f * ((float)Math.PI / 180f);
				// Launch angle is 90 degrees plus up to 60 either way, e.g. hitOffset = 0.5 gives
				// 120 degrees, in radians.
				ball.setVelocity((float)Math.PI / 2f + maxAngle * hitOffset, false);
			}
			else
			{
				// The caught ball is set inactive instead of being given a new velocity.
				ball.setActive(false);
			}
		}
	}

	public virtual void triggerCollision(Collider collision)
	{
		if (collision.tag == "Powerup")
		{
			Powerup powerup = (Powerup)collision.gameObject.GetComponent(typeof(Powerup));
			this.powerup(powerup);
			// Destroyed after being applied so the power-up takes effect only once.
			UnityEngine.Object.Destroy(collision.gameObject);
		}
	}

	public virtual void pause()
	{
		mPaused = true;
	}

	public virtual void resume(int timeDiff)
	{
		if (mMagnetic)
		{
			// Moves the start forward by the paused time so the pause doesn't count toward
			// MAGNETIC_CD; timeDiff has to be in seconds, like Time.time.
			mMagneticTimer += timeDiff;
		}
		mPaused = false;
	}

	public virtual void powerup(Powerup p)
	{
		// Each type is checked separately; types 1 to 12 each do one thing, and any other value
		// only plays the sound at the end.
		if (p.getType() == 1)
		{
			mGameHandeler.addBallsSpeed(4f);
		}
		if (p.getType() == 2)
		{
			mGameHandeler.addBallsSpeed(-4f);
		}
		if (p.getType() == 3)
		{
			// Types 3 and 4 change the width by half a unit of z scale, which resizeOverTime then
			// wears off.
			resize(0.5f, false);
		}
		if (p.getType() == 4)
		{
			resize(-0.5f, false);
		}
		if (p.getType() == 5)
		{
			mGameHandeler.addBall();
			GPGS.AddAchievement("achievement_rare_add_ball");
		}
		if (p.getType() == 6)
		{
			setMagnetic(true);
			GPGS.AddAchievement("achievement_rare_magnetic");
		}
		if (p.getType() == 7)
		{
			mGameHandeler.setFireball();
			GPGS.AddAchievement("achievement_rare_fireball");
		}
		if (p.getType() == 8)
		{
			mGameHandeler.addLife(1);
			GPGS.AddAchievement("achievement_rare_life");
		}
		if (p.getType() == 9)
		{
			mGameHandeler.addLife(-1);
			GPGS.AddAchievement("achievement_rare_death");
		}
		if (p.getType() == 10)
		{
			mGameHandeler.removeBuffs();
			GPGS.AddAchievement("achievement_rare_unbuff");
		}
		if (p.getType() == 11)
		{
			mGameHandeler.showInvisiblesBricks();
			GPGS.AddAchievement("achievement_show_all");
		}
		if (p.getType() == 12)
		{
			mGameHandeler.hideAllBricks();
			GPGS.AddAchievement("achievement_hide_all");
		}
		mGameHandeler.playSound(0);
	}

	public virtual void resize(float s, bool hardValue)
	{
		// The pad's width is carried by its z scale; hardValue sets it outright, otherwise s is
		// added to it.
		Vector3 localScale = mCenterPad.localScale;
		if (!hardValue)
		{
			localScale.z += s;
		}
		else
		{
			localScale.z = s;
		}
		mCenterPad.localScale = localScale;
		if (mCenterPad.localScale.z > 3f)
		{
			localScale = mCenterPad.localScale;
			localScale.z = 3f;
			mCenterPad.localScale = localScale;
		}
		if (mCenterPad.localScale.z < 1f)
		{
			localScale = mCenterPad.localScale;
			localScale.z = 1f;
			mCenterPad.localScale = localScale;
		}
		// Within 0.25 of the default it snaps to the default, e.g. a default of 2 and a value of
		// 2.2 gives 2; this is what stops resizeOverTime once it gets close.
		if (mCenterPad.localScale.z < mDefaultSize + 0.25f && mCenterPad.localScale.z > mDefaultSize - 0.25f)
		{
			localScale = mCenterPad.localScale;
			localScale.z = mDefaultSize;
			mCenterPad.localScale = localScale;
		}
		// Run after clamping and snapping so mSize and the edge markers match the final width.
		updateSize();
	}

	public virtual void resizeOverTime()
	{
		// 0.05 units of scale per second; e.g. going from 2.5 toward a default of 2 takes about 5
		// seconds before the snap at 2.25.
		float step = 0.05f * Time.deltaTime;
		if (mCenterPad.localScale.z > mDefaultSize)
		{
			resize(-step, false);
		}
		else if (mCenterPad.localScale.z < mDefaultSize)
		{
			resize(step, false);
		}
	}

	public virtual void setMagnetic(bool b)
	{
		mMagnetic = b;
		if (mMagnetic)
		{
			// Calling this again while the mode is active restarts its duration.
			mMagneticTimer = (long)Time.time;
			mMagneticObject.gameObject.SetActive(true);
		}
		else
		{
			mMagneticObject.gameObject.SetActive(false);
		}
	}

	public virtual void updateSize()
	{
		// World-space width of the pad's collider; the edge markers are then placed half of it
		// either side of the paddle's x.
		mSize = mCenterPad.collider.bounds.size;
		Vector3 position = mLeftPadEdge.position;
		position.x = transform.position.x - mSize.x / 2f;
		mLeftPadEdge.position = position;
		position = mRightPadEdge.position;
		position.x = transform.position.x + mSize.x / 2f;
		mRightPadEdge.position = position;
	}

	public virtual void removeBuffs()
	{
		setMagnetic(false);
		// Passing true for hardValue restores the starting width at once.
		resize(mDefaultSize, true);
	}
}
