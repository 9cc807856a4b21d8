/*
 * Builds a table of nine colours by three crack stages once in Awake. On request it hands out one
 * colour's three materials, or the explosive material for -1.
 */
using UnityEngine;

[System.Serializable]
public class MaterialHandeler : MonoBehaviour
{
	public Texture mCrack1;
	public Texture mCrack2;
	public Material mExplosiveMaterial;
	
	private Color[] mBrickColors;
	private Material[,] mMaterials;

	public void Awake () {
		// 9 different color
		mBrickColors = new Color[] { 
			new Color (191 / 255.0f, 25 / 255.0f, 29 / 255.0f), 	// Red
			new Color (126 / 255.0f, 41 / 255.0f, 51 / 255.0f), 	// Brown
			new Color (37 / 255.0f, 137 / 255.0f, 38 / 255.0f), 	// Green
			new Color (21 / 255.0f, 90 / 255.0f, 31 / 255.0f), 	// Dark green
			new Color (39 / 255.0f, 102 / 255.0f, 191 / 255.0f), 	// Blue
			new Color (51 / 255.0f, 61 / 255.0f, 126 / 255.0f), 	// Dark blue
			new Color (169 / 255.0f, 29 / 255.0f, 171 / 255.0f), 	// Purple
			new Color (101 / 255.0f, 40 / 255.0f, 100 / 255.0f), 	// Dark purple
			new Color (20 / 255.0f, 20 / 255.0f, 20 / 255.0f) 	// Gray
		};
	
		// 27 different materials
		mMaterials = new Material[mBrickColors.Length, 3];
		
		for(int i=0;i<mBrickColors.Length;i++)
			for(int j=0;j<3;j++) {
				// Each cell gets its own Diffuse material, so changing one colour leaves the
				// others alone.
				mMaterials[i, j] = new Material(Shader.Find("Diffuse"));
				mMaterials[i, j].color = mBrickColors[i];
				
			// Column 0 is plain; columns 1 and 2 use mCrack1 and mCrack2 as the main texture.
			if(j == 1)
				mMaterials[i, j].SetTexture("_MainTex", mCrack1);
			
			else if(j == 2)
				mMaterials[i, j].SetTexture("_MainTex", mCrack2);
		}
	}
	
	public Material[] getMaterials (int n) {
		Material[] m = null;
		
		// n must be below 9, and any value under -1 returns null; for -1 only the first slot is
		// filled.
		if(n >= 0)
			m = new Material[]{mMaterials[n, 0], mMaterials[n, 1], mMaterials[n, 2]};
		else if(n == -1)
			m = new Material[]{mExplosiveMaterial, null, null};
		
		return m;
	}
}
