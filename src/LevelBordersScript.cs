/*
 * Builds the grid's border lines as one mesh: a square at every grid junction plus a thin quad
 * joining neighbouring junctions, split into three submeshes for the frame, zone-border and
 * tile-border materials. Every quad starts as a zone border except the outer frame. drawBorders
 * then turns segments between same-coloured cells, and interior junctions free of zone-border
 * neighbours, into tile borders.
 */
using UnityEngine;

public class LevelBordersScript : MonoBehaviour
{
	[HideInInspector]
	public float padding = 0.1f;
	[HideInInspector]
	public float fieldSize = 1f;
	/// <summary>
	/// Left at 0, so every quad that is never reassigned falls into the zone-border submesh and
	/// material slot 0.
	/// </summary>
	private static int zoneBorderSubmesh;
	private static int fieldBorderSubmesh = 2;
	private static int tileBorderSubmesh = 1;
	public Material zoneBorderMaterial;
	public Material tileBorderMaterial;
	public Material fieldBordersMaterial;

	public void drawBorders(Level level)
	{
		drawBorders(level.size, level.field);
	}

	public void drawBorders(int levelSize, char[][] field)
	{
		var mesh = createBaseBorders(levelSize);
		// Each junction row holds 3n+2 quads for n = levelSize: junction j's square at 3j, its
		// upward segment at 3j+1 and its rightward segment at 3j+2.
		var quads = mesh.quads;

		for (int i = levelSize - 1; i >= 0; i--)
		{
			for (int j = 0; j < levelSize; j++)
			{
				// Field row 0 is the top of the level while junction rows count upward, so field
				// row i sits between junction rows reverseI and reverseI+1.
				int reverseI = levelSize - i - 1;

				if (i - 1 >= 0 && char.ToLower(field[i-1][j]) == char.ToLower(field[i][j]))
					quads[1 + 3*(levelSize + 1) + 3*j + reverseI*(levelSize * 3 + 2)].submesh = tileBorderSubmesh;
				if (j + 1 < levelSize && char.ToLower(field[i][j+1]) == char.ToLower(field[i][j]))
					quads[4 + 3*j + (3 * levelSize + 2)*reverseI].submesh = tileBorderSubmesh;
			}
		}

		for (int i = 0; i < levelSize - 1; i++)
		{
			for (int j = 0; j < levelSize - 1; j++)
			{
				// Square of interior junction (i+1, j+1); it becomes a tile border only if none of
				// the segments to its left, above and to its right is a zone border.
				int index = 2 + 3*(levelSize + 1) + 3*j + i*(levelSize * 3 + 2);
				if (quads[index-1].submesh == zoneBorderSubmesh ||
				    quads[index+1].submesh == zoneBorderSubmesh ||
				    quads[index+2].submesh == zoneBorderSubmesh)
				{
					continue;
				}
				quads[index].submesh = tileBorderSubmesh;
			}
		}

		gameObject.GetComponent<MeshFilter>().mesh = mesh.createMesh("GridBorders (Dinamic)");

		Material[] materials = new Material[3];
		materials[fieldBorderSubmesh] = fieldBordersMaterial;
		materials[zoneBorderSubmesh] = zoneBorderMaterial;
		materials[tileBorderSubmesh] = tileBorderMaterial;

		GetComponent<MeshRenderer>().materials = materials;
	}

	private SmartMesh createBaseBorders(int levelSize)
	{
		var mesh = new SmartMesh();

		var zoneBorder = padding;
		// step works out to fieldSize/levelSize, so junction squares straddle cell edges:
		// fieldSize 1, levelSize 4 and padding 0.1 give tileSize 0.15, step 0.25 and squares
		// spanning -0.05 to 0.05 around each edge.
		var tileSize = (fieldSize - levelSize * padding)/levelSize;
		var basePoint = -1f * Vector2.one * padding/2;
		var step = tileSize + zoneBorder;

		for (int i = 0; i < levelSize + 1; i++)
		{
			for(int j = 0; j < levelSize + 1; j++)
			{
				mesh.verts.Add(basePoint + new Vector2(j*step, i*step));
				mesh.verts.Add(basePoint + new Vector2(j*step, i*step + zoneBorder));
				mesh.verts.Add(basePoint + new Vector2(j*step + zoneBorder, i*step));
				mesh.verts.Add(basePoint + new Vector2(j*step + zoneBorder, i*step + zoneBorder));

				var uvBase = new Vector2(j, i);
				mesh.uvs.Add(uvBase + (new Vector2(11, 11)/24f));
				mesh.uvs.Add(uvBase + (new Vector2(11, 13)/24f));
				mesh.uvs.Add(uvBase + (new Vector2(13, 11)/24f));
				mesh.uvs.Add(uvBase + (new Vector2(13, 13)/24f));
			}
		}

		for (int i = 0; i < levelSize + 1; i++)
		{
			for (int j = 0; j < levelSize + 1; j++)
			{
				var topIndex = 4*j+4*(levelSize+1)*i;
				var topQuad = new SmartMesh.Quad(topIndex, 1 + topIndex, 3 + topIndex, 2 + topIndex);
				mesh.quads.Add(topQuad);

				if (i < levelSize)
				{
					var vertQuad = new SmartMesh.Quad(1 + topIndex,
					                                  4*(levelSize+1) + topIndex,
					                                  2 + 4*(levelSize+1) + topIndex,
					                                  3 + topIndex);
					mesh.quads.Add(vertQuad);
				}
				if (j == 0 || j == levelSize)
				{
					mesh.quads[mesh.quads.Count - 1].submesh = fieldBorderSubmesh;
					topQuad.submesh = fieldBorderSubmesh;
				}
				if (j < levelSize)
				{
					mesh.quads.Add(new SmartMesh.Quad(2 + topIndex, 3 + topIndex, 5 + topIndex, 4 + topIndex));
				}
				if (i == 0 || i == levelSize)
				{
					mesh.quads[mesh.quads.Count - 1].submesh = fieldBorderSubmesh;
					topQuad.submesh = fieldBorderSubmesh;
				}
			}
		}

		return mesh;
	}
}
