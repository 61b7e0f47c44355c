using UnityEngine;
using System;

/// <summary>
/// Shows one named frame of its texture atlas. Each name in frameNames has its texture region, measured
/// from the top left, at the same index of frameCoords.
/// </summary>
[AddComponentMenu("Sprites/AtlasSprite")]
public class AtlasSprite : Physics2dSprite
{
	public string[] frameNames = new string[0];
	[SerializeField]
	private Rect[] frameCoords = new Rect[0];

	public void SetFrame(string frameName)
	{
		_textureCoords = frameCoords[Array.IndexOf(frameNames, frameName)];
		InitializeMesh();
	}
}
