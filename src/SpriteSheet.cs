/*
 * Plays a sprite-sheet animation by moving the material's texture offset and scale to a different
 * grid cell each frame. The frame comes from global game time, not from time since the object
 * spawned.
 */
using UnityEngine;

[System.Serializable]
public class SpriteSheet : MonoBehaviour
{
	public SpriteSheet() {
		uvAnimationTileX = 6;
		uvAnimationTileY = 1;
		framesPerSecond = 10;

	}

	public virtual void Update()
	{
		int index = (int)(Time.time * framesPerSecond);
		// Worked example with the defaults (6x1 tiles at 10 fps): at 0.75 s, index = 7 % 6 = 1, so
		// u=1, v=0 and the offset is (1/6, 0).
		index %= (uvAnimationTileX * uvAnimationTileY);
		Vector2 size = new Vector2((1.0f / uvAnimationTileX), (1.0f / uvAnimationTileY));
		int u = index %uvAnimationTileX;
		int v = index /uvAnimationTileX;
		// UV y runs upward, so row v is counted from the top edge of the texture.
		Vector2 offset = new Vector2((u * size.x), (1.0f - size.y - v * size.y));
		this.renderer.material.SetTextureOffset("_MainTex", offset);
		this.renderer.material.SetTextureScale("_MainTex", size);
	}

	public int uvAnimationTileX;
	public int uvAnimationTileY;
	public float framesPerSecond;
}
