/*
 * Lays out a level as a square grid of pooled tiles, adds a borders object sized to match, and
 * then announces the draw under the grid's own name so listeners can decorate the finished tiles.
 * Tiles are stored row by row, which the indexer relies on. A finished scene transition or the
 * next draw releases the tiles back to the pool and destroys the borders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelGridScript : MonoBehaviour, IEnumerable
{
	private static float tileZOffset = -.1f;
	public static string messageLevelDrawn = "LevelDrawn";

	public float fieldSize = 380f;
	public GameObject tilePrefab;
	public GameObject bordersPrefab;
	public float padding;

	private ObjectFetcher _tileFetcher;
	private Level level;
	protected List<LevelTileScript> tiles = new List<LevelTileScript>();
	private LevelBordersScript levelBorders;

	private ObjectFetcher tileFetcher {
		get {
			if (_tileFetcher == null) {
				_tileFetcher = ObjectFetcher.getInstance(tilePrefab);
			}
			return _tileFetcher;
		}
	}

	public LevelTileScript this[int i, int j]
	{
		// Row-major, because drawLevel adds tiles with the column varying fastest. Throws after
		// clean, because level is then null.
		get { return tiles[j + i*level.size]; }
	}

	public void drawLevel(Level level)
	{
		clean();

		this.level = level;

		var levelSize = level.size;
		var unitSize = fieldSize;
		// Each tile spans fieldSize/levelSize; with 380 and 5 that is 76, and row 0 sits highest,
		// so tile (0, 0) lands 190 left of and 114 above the grid's position.
		var unitScale = unitSize/levelSize;
		var firstUnit = transform.position - new Vector3(fieldSize/2, fieldSize/2);
		for (int i = 0; i < levelSize; i++) {
			for (int j = 0; j < levelSize; j++) {
				GameObject tile = tileFetcher.Fetch ();
				tile.name = "Tile ( " + i + ", " + j + " )";
				tile.transform.localScale = new Vector3(unitScale, unitScale, transform.localScale.z);
				tile.transform.position = firstUnit + new Vector3(j * unitScale, (levelSize - i - 1) * unitScale, tileZOffset);
				LevelTileScript levelTile = tile.GetComponent<LevelTileScript>();
				levelTile.row = i;
				levelTile.column = j;
				levelTile.color = level.field[i][j];
				tiles.Add(levelTile);
				tile.transform.parent = transform;
			}
		}

		levelBorders = ((GameObject) Instantiate(bordersPrefab)).GetComponent<LevelBordersScript>();
		levelBorders.padding = padding;
		levelBorders.fieldSize = unitSize;
		levelBorders.drawBorders(level);
		levelBorders.name = "GridBorders";
		levelBorders.transform.position = firstUnit - new Vector3(0, 0, 1);
		levelBorders.transform.parent = transform;

		// Sent last so listeners see every tile and the borders in place.
		NotificationCenter.instance.sendNotify(name + messageLevelDrawn, null);
	}

	protected virtual void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.transitionLoadingCompleted, clean);
	}

	protected virtual void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.transitionLoadingCompleted, clean);
	}

	protected void clean(Hashtable eventArgs)
	{
		clean();
	}

	protected void clean()
	{
		// An empty list means nothing is drawn, so the call returns without touching the borders.
		if (tiles.Count == 0) {
			return;
		}
		foreach (var tile in tiles) {
			tile.cellState = GameEngine.CellState.empty;
			tileFetcher.Release (tile.gameObject);
		}
		if (levelBorders != null) {
			Destroy(levelBorders.gameObject);
		}
		level = null;
		tiles = new List<LevelTileScript>();
	}

	public void activate()
	{
		foreach(var tile in tiles)
		{
			tile.activate(null);
		}
	}

	public void deactivate()
	{
		foreach(var tile in tiles)
		{
			tile.deactivate(null);
		}
	}

	public IEnumerator GetEnumerator()
	{
		return tiles.GetEnumerator();
	}
}
