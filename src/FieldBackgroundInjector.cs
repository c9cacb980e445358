/*
 * Projects textures from world-space renderers onto the grid's tiles once the grid reports a
 * finished draw. It writes per-tile texture coordinates into mesh channels and binds each
 * renderer's texture to the tile prefab's shared material. Background coordinates go into the
 * second UV set. Detail coordinates go into tangents, and each detail's vertical texture range
 * goes into vertex colours.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using NorvaBex.Utils;

public class FieldBackgroundInjector : MonoBehaviour
{
	private enum UVStoring { UV, UV2, Tangents, Colors };

	public LevelGridScript levelField;
	public Renderer background;
	public Renderer[] details;

	/// <summary>
	/// Texture slots written to each tile in the current pass, so a later detail renderer does not
	/// zero tiles that an earlier one already covered; rebuilt at the start of every pass.
	/// </summary>
	private Dictionary<LevelTileScript, List<string>> injectedTiles;

	public void OnEnable()
	{
		NotificationCenter.instance.addListener(levelField.name + LevelGridScript.messageLevelDrawn, OnLevelReady);
	}

	public void OnDisable()
	{
		NotificationCenter.instance.removeListener(levelField.name + LevelGridScript.messageLevelDrawn, OnLevelReady);
	}

	public void OnLevelReady(Hashtable eventArgs)
	{
		injectedTiles = new Dictionary<LevelTileScript, List<string>>();
		setTextureFromRenderer(background, "_BGTex", UVStoring.UV2, false);
		if (details != null && details.Length > 0) {
			foreach (var detail in details) {
				setTextureFromRenderer(detail, "_DetTex", UVStoring.Tangents, true);
			}
		} else {
			levelField.tilePrefab.renderer.sharedMaterial.SetTexture("_DetTex", null);
		}
	}

	private void setTextureFromRenderer(Renderer renderer, string textureName, UVStoring uvStoring, bool updateClamping) {

		Vector2 textureScale = renderer.sharedMaterial.mainTextureScale;
		Vector2 textureOffset = renderer.sharedMaterial.mainTextureOffset;
		// coefficient and offset map a world position to texture coordinates, sending the
		// renderer's bounds minimum to its texture offset and spreading its bounds size over the
		// texture scale.
		Vector2 coefficient = ((Vector3)textureScale).Div(renderer.bounds.size);
		Vector2 offset = textureOffset - (Vector2)((Vector3)coefficient).Mul(renderer.bounds.min);

		Vector2[] shifts = {
			Vector2.up,
			Vector2.right,
			Vector2.zero,
			Vector2.one
		};

		foreach (LevelTileScript tile in levelField) {

			var mesh = tile.GetComponent<MeshFilter>().mesh;
			if (!tile.renderer.bounds.Projected().Intersects(renderer.bounds.Projected())) {
				if (injectedTiles.ContainsKey(tile) && injectedTiles[tile].Contains(textureName)) {
					continue;
				}
				setUvs(mesh, new Vector2[] {
					new Vector2(),
					new Vector2(),
					new Vector2(),
					new Vector2()
				}, uvStoring);
				continue;
			}
			float size = tile.renderer.bounds.size.x;
			Vector2 min = tile.renderer.bounds.min;

			var uvs = new Vector2[4];
			// Corners are min plus size times up, right, zero and one, using the tile's width for
			// both axes; with min (2,3) and size 1 the first corner samples world point (2,4).
			for (int i = 0; i < 4; i++) {
				uvs[i] = (Vector2)((Vector3)coefficient).Mul(min + (shifts[i] * size)) + offset;
			}
			setUvs(mesh, uvs, uvStoring);
			if (updateClamping) {
				mesh.colors = maxRange(textureOffset.y, textureOffset.y + textureScale.y, 3);
			}

			if (!injectedTiles.ContainsKey(tile)) {
				injectedTiles[tile] = new List<string>();
			}
			injectedTiles[tile].Add(textureName);
		}

		levelField.tilePrefab.renderer.sharedMaterial.SetTexture(textureName, renderer.sharedMaterial.mainTexture);
	}

	private void setUvs(Mesh mesh, Vector2[] uvs, UVStoring uvStoring) {
		switch (uvStoring)	{
			case UVStoring.UV:
				mesh.uv = uvs;
				break;
			case UVStoring.UV2:
				mesh.uv1 = uvs;
				break;
			case UVStoring.Tangents:
				mesh.tangents = tangentMapped(uvs, 3);
				break;
			case UVStoring.Colors:
				mesh.colors = colorMapped(uvs, 3);
				break;
		}
	}

	private Vector4[] tangentMapped(Vector2[] uvs, float maxValue) {
		var result = new Vector4[4];
		for (int i = 0; i < 4; i++) {
			result[i].x = uvs[i].x / maxValue;
			// Dividing u by 3 and deriving y keeps the tangent's xy at unit length: u = 1.5 gives
			// x = 0.5 and y ≈ 0.866, while any |u| above 3 yields NaN; w carries v unscaled.
			result[i].y = Mathf.Sqrt(1 - result[i].x * result[i].x);
			result[i].w = uvs[i].y;
		}
		return result;
	}

	private Color[] colorMapped(Vector2[] uvs, float maxValue) {
		var result = new Color[4];
		for (int i = 0; i < 4; i++) {
			result[i] = new Color(uvs[i].x / maxValue, uvs[i].y / maxValue, 0);
		}
		return result;
	}

	private Color[] maxRange(float min, float max, float maxValue) {
		var result = new Color[4];
		for (int i = 0; i < 4; i++) {
			result[i] = new Color(min / maxValue, max / maxValue, 0);
		}
		return result;
	}
}
