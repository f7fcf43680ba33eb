/*
 * Serializable font data: per-character quad corners, UVs, advance and channel, plus kerning
 * amounts for character pairs.
 */
using UnityEngine;

[System.Serializable]
public class tk2dFontChar
{
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 uv0; 
	public Vector3 uv1; 
	public bool flipped;
    
	public Vector2[] gradientUv;
	
	public float advance;
	public int channel;
}
[System.Serializable]
public class tk2dFontKerning
{
	public int c0;
	public int c1;
	public float amount;
}
