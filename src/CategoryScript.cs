/*
 * Lays out one difficulty category of the level selector. Purchased levels become icon slots,
 * filled column by column with maxRows per column, followed by a "more levels" icon. The resulting
 * bounds drive the background. Icons are grouped into CategoryColumn objects, which show or hide
 * their icons when the parallax swiper moves. During layout it also sends a one-time notification
 * for each pack whose purchased levels have all been won.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Random = System.Random;

public class CategoryScript : MonoBehaviour {
	public GameObject moreLevelsIconPrefab;
	public CategoryBackgroundScript backgroundPrefab;
	
	/// <summary>
	/// Stored relative to the transform so the bounds move with the category; reading adds the
	/// current position back.
	/// </summary>
	public Bounds bounds{
		get{
			return new Bounds(transform.position + _bounds.center, _bounds.size);
		}
		set{
			_bounds.center = value.center - transform.position;
			_bounds.extents = value.extents;
		}
	}
	private Bounds _bounds = new Bounds();
	
	/// <summary>
	/// Added to the bounds size once layout is done, so 16 grows each axis by 16 in total.
	/// </summary>
	public Vector2 padding = new Vector2(16, 16);
	public Vector2 cellPadding = new Vector2(16, 16);
	
	public float height = 300f;
	public int maxRows = 4;
	public List<IconData> icons = new List<IconData>();
	
	private List<CategoryColumn> columns = new List<CategoryColumn>();

	void Start () {
		// Fires the swiper notification once so the columns get their first visibility check
		// without waiting for movement.
		NotificationCenter.instance.sendNotify("ParallaxSwiperPositionChanged", null);
	}
	
	void OnEnable(){
		NotificationCenter.instance.addListener("ParallaxSwiperPositionChanged", OnSwiperMoved);
	}
	
	void OnDisable(){
		NotificationCenter.instance.removeListener("ParallaxSwiperPositionChanged", OnSwiperMoved);
	}
	
	void OnSwiperMoved(Hashtable eventArgs){
		Bounds screenArea = NorvaBex.Utils.GameScreen.bounds;
		// The cast drops the center's depth before the overlap test with the screen.
		if (screenArea.Intersects(new Bounds((Vector2) bounds.center, bounds.size))){
			// Each column decides for itself whether to show or hide its icons.
			foreach(var column in columns){
				column.checkPosition();
			}
		}
	}
	
	public void initCategory(ReadOnlyCollection<Level> levels, Level.Categories difficulty){
		// Maps each pack number to the won flag of every purchased level in that pack.
		Dictionary<int, List<bool>> packs = new Dictionary<int, List<bool>>();
		
		Bounds b = new Bounds(transform.position, Vector3.zero);
		Vector2 iconSize = IconFetchScript.iconSize;
		
		gameObject.name = "Group " + difficulty.ToString();
		gameObject.tag = "CategoryContainer";
		//Ciclo per schierare le icone livello
		int iteration = 0;
		Vector3 pos = Vector3.zero;
		foreach(Level l in levels){
			// Unpurchased levels take no slot, so the grid has no gaps.
			if (!PurchaseManager.isPurchased(l)){
				continue;
			}
			
			// Conta il totale delle wizard e il numero di wizard vinti in ciascun pack
			if (!packs.ContainsKey(l.packageNumber)){
				packs.Add (l.packageNumber, new List<bool>());
			}
			packs[l.packageNumber].Add(l.won);

			// Column-major placement: with maxRows 4, iteration 5 lands in row 1 of column 1.
			int rowIndex = iteration % maxRows;
			int columnIndex = iteration / maxRows;
			
			Vector3 delta = new Vector3(
				columnIndex * (cellPadding.x + iconSize.x),
				-(rowIndex * (cellPadding.y + iconSize.y))
			);
			
			// Icons extend right and down from the category origin, each centered in its cell; pos
			// keeps the last icon's center for placing the more-levels icon.
			pos = transform.position + new Vector3(iconSize.x, -iconSize.y) / 2 + delta;
			
			var iconData = new IconData();
			iconData.level = l;
			// Stored relative to the category; CategoryColumn.checkPosition adds the category
			// position back.
			iconData.position = (Vector2) (pos - transform.position); 
			iconData.parentCategory = this;
			icons.Add(iconData);
			
			// A new column starts on each first row, so columns[columnIndex] exists for the current icon.
			if(rowIndex == 0){
				var column = new CategoryColumn();
				column.localPosition = iconData.position;
				column.parentCategory = this;
				columns.Add(column);
			}
			
			CategoryColumn cc = columns[columnIndex];
			cc.icons.Add(iconData);
			
			Bounds area = new Bounds(pos, iconSize);
			b.Encapsulate(area);
			
			iteration++;
		}
		
		//Analytics
		foreach(var pair in packs){
			// Se il pack è stato completato ed è la prima volta che si completa, aggiungi a GA
			if (EncryptedPlayerPrefs.GetInt("PackCompleted" + (int) difficulty + "," + pair.Key, EncryptedPlayerPrefs.SecurityLevel.basicEncryption) == 1){
				// A pack already recorded as complete for this difficulty is skipped, so its
				// notification is sent at most once.
				continue;
			}
			
			// Logical AND of every won flag, so a pack is complete only when all its purchased
			// levels are won.
			bool complete = true;
			foreach(var v in pair.Value){
				complete = complete && v;
			}
			
			if (complete){
				Hashtable data = new Hashtable();
				data.Add("number", pair.Key);
				data.Add("category", (int) difficulty);
				
				NotificationCenter.instance.sendNotify("GaPackCompleted", data);
				
				EncryptedPlayerPrefs.SetInt("PackCompleted" + (int) difficulty + "," + pair.Key, 1);
			}
		}
		
		//Crea l'icona "Altri livelli"
		GameObject moreLevels = (GameObject) Instantiate(moreLevelsIconPrefab);
		Vector3 size = moreLevels.renderer.bounds.extents;
		// Half the column height: maxRows icons and the paddings between them.
		float gapDown = (iconSize.y * maxRows + (cellPadding.y * (maxRows - 1))) / 2;
		
		// pos.x plus half an icon is the last icon's right edge; adding two cell paddings and the
		// icon's own half-width puts its left edge that far beyond. gapDown centers it on the
		// column height: icons 100 high with padding 16 and 4 rows give (400 + 48) / 2 = 224 below
		// the origin.
		pos = new Vector3(pos.x + cellPadding.x * 2 + iconSize.x / 2 + size.x, transform.position.y - gapDown, transform.position.z);
		moreLevels.transform.position = pos;
		moreLevels.transform.parent = transform;
		moreLevels.name = "MoreLevels";
		
		b.Encapsulate(moreLevels.renderer.bounds);
		
		// padding grows the size and keeps the center.
		b = new Bounds(b.center, b.size + (Vector3) padding);
		// The setter stores these bounds relative to the transform.
		bounds = b;
		
	// Disegna il background
		drawBackground();
	}
	
	/// <summary>
	/// Called last in initCategory, because the background reads the final bounds and the icon
	/// count.
	/// </summary>
	void drawBackground(){
	
		var background = (CategoryBackgroundScript) Instantiate(backgroundPrefab);
		
		background.transform.parent = transform;
		background.name = " Background";
		background.initCategoryBG();
	}
}
