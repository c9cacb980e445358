/*
 * Tutorial variant of LevelTileScript. Before the base SendData runs, it takes the cell state from
 * notificationData when one is given and otherwise cycles it. It can highlight itself with a
 * supposition-style overlay material. Rule updates from RuleField clear MeshAlpha on the tile, its
 * tileImage and its overlayImage.
 */
using UnityEngine;
public class TutorialTile : LevelTileScript
{
	public enum OverlayGraphicsType{None, EmptyMarked, FullMarked};
	
	private OverlayGraphicsType overlay;
	public GameObject overlayImage;
	public bool isEmphatised = false;
	
	void OnEnable ()
	{
		NotificationCenter.instance.addListener(RuleField.updateRuleMessage, resetMeshAlpha);
	}

	void OnDisable ()
	{
		NotificationCenter.instance.removeListener(RuleField.updateRuleMessage, resetMeshAlpha);
	}

	void resetMeshAlpha(System.Collections.Hashtable eventArgs)
	{
		GetComponent<MeshAlpha>().clear();
		tileImage.GetComponent<MeshAlpha>().clear();
		overlayImage.GetComponent<MeshAlpha>().clear();
	}
	
	protected override void SendData()
	{
		if(notificationData.ContainsKey(dataCellState))
		{
	   		cellState = (GameEngine.CellState) notificationData[dataCellState];
		}
		else
		{
			cycleCellState();
		}
	
		base.SendData ();
	}
	
	/// <summary>
	/// Cycles empty, then emptyMarked, then fullMarked, then back to empty; supposition states are
	/// left unchanged.
	/// </summary>
	private void cycleCellState()
	{
		switch(cellState)
		{
		case GameEngine.CellState.empty:
			cellState = GameEngine.CellState.emptyMarked;
			break;
		case GameEngine.CellState.emptyMarked:
			cellState = GameEngine.CellState.fullMarked;
			break;
		case GameEngine.CellState.fullMarked:
			cellState = GameEngine.CellState.empty;
			break;
		}
	}
	
	/// <summary>
	/// Activates the tile even when overlay is None, in which case the material stays as it is.
	/// </summary>
	public void startEmphasize()
	{
		isActive = true;
		isEmphatised = true;
		switch(overlay)
		{
		case OverlayGraphicsType.EmptyMarked:
			overlayImage.renderer.material = tileMaterials.matSuppEmptyMarked;
			break;
		case OverlayGraphicsType.FullMarked:
			overlayImage.renderer.material = tileMaterials.matSuppFullMarked;
			break;
		}
	}
	
	/// <summary>
	/// Does nothing unless startEmphasize has run since the last stop.
	/// </summary>
	public void stopEmphasize()
	{
		if(isEmphatised)
		{
			isEmphatised = false;
			isActive = false;
			overlayImage.renderer.material = tileMaterials.matEmpty;
		}
		
	}
	
	public void setOverlay(OverlayGraphicsType type)
	{
		overlay = type; 
	}
}
