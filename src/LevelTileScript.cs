/*
 * A touchable grid cell that stores its row, column and state, repaints its image when the state
 * is set, and turns touch callbacks into cellClicked notifications. Each tile reuses one Hashtable
 * for every notification. It holds row, col and isLong, plus cellState only during a swipe, and
 * LevelInterationManagerScript.click reads it.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelTileScript : TouchableBehaviour
{
    public static string dataRow = "row";
    public static string dataCol = "col";
    public static string dataCellState = "cellState";
    public static string dataIsLong = "isLong";

    //game
    private int _row;
    /// <summary>
    /// The setters mirror the value into notificationData, which exists only after Awake, so
    /// positions should be set after the tile is awake.
    /// </summary>
    public int row { get { return _row; } set { _row = value; notificationData["row"] = value; } }
    private int _column;
    public int column { get { return _column; } set { _column = value; notificationData["col"] = value; } }
    private GameEngine.CellState _cellState;
    public GameEngine.CellState cellState
    {
        get
        {
            return _cellState;
        }
        set
        {
            _cellState = value;
            // The state is stored even without an image; only the material swap is skipped.
            if (tileImage == null)
                return;
            switch (value)
            {
                case GameEngine.CellState.empty:
                    {
                        tileImage.renderer.material = tileMaterials.matEmpty;
                        break;
                    }
                case GameEngine.CellState.emptyMarked:
                    {
                        tileImage.renderer.material = tileMaterials.matEmptyMarked;
                        break;
                    }
                case GameEngine.CellState.fullMarked:
                    {
                        tileImage.renderer.material = tileMaterials.matFullMarked;
                        break;
                    }
                case GameEngine.CellState.supposeEmptyMarked:
                    {
                        tileImage.renderer.material = tileMaterials.matSuppEmptyMarked;
                        break;
                    }
                case GameEngine.CellState.supposeFullMarked:
                    {
                        tileImage.renderer.material = tileMaterials.matSuppFullMarked;
                        break;
                    }                
            }
        }
    }
    private MeshFilter _meshFilter;
    /// <summary>
    /// Looked up on first use and cached.
    /// </summary>
    public MeshFilter meshFilter 
    {
        get 
        {
            if(_meshFilter == null)
            {
                _meshFilter = GetComponent<MeshFilter>();
            }
            return _meshFilter;
        }
    }
    public GameObject tileImage;
    public ParticleSystem tileEffect;

    //event data
    protected Hashtable notificationData;

    //custom vars
    public char color
    {
        set
        {
            // Maps the letter to a UV cell in a grid four cells wide whose rows count down from 3.
            // Lowercase a gives 0, and f gives 5, which is shift (1, 2) and UVs (1,3), (2,2),
            // (1,2), (2,3).
            int valueNumber = char.ToLower(value) - 97;
            Vector2 shift = new Vector2(valueNumber % 4, 3 - valueNumber / 4);
            Vector2[] vArray = { shift + Vector2.up, shift + Vector2.right, shift + Vector2.zero, shift + Vector2.one };
            meshFilter.mesh.uv = vArray;
        }
    }
    [Serializable]
    protected class TileMaterials
    {
        public Material matEmpty;
        public Material matEmptyMarked;
        public Material matFullMarked;
        public Material matSuppEmptyMarked;
        public Material matSuppFullMarked;
    }

    [SerializeField]
    protected TileMaterials tileMaterials = new TileMaterials();

    //static
    public static bool tileSwiping = false;

    /// <summary>
    /// Seeds the table with the row and column at wake time; the property setters update those
    /// values later.
    /// </summary>
    private void Awake()
    {
        notificationData = new Hashtable();
        notificationData.Add("row", row);
        notificationData.Add("col", column);
        notificationData.Add("isLong", false);
    }

    protected override void OnTouchPressInside()
    {
        notificationData["isLong"] = false;
        SendData();
    }
    protected override void OnTouchLongPressInside()
    {
        notificationData["isLong"] = true;
        SendData();
    }
    /// <summary>
    /// A swipe asks for emptyMarked directly. The key is removed right after sending, so later
    /// presses carry no state and the next Add does not hit an existing key.
    /// </summary>
    protected override void OnTouchSwipeStartInside()
    {
        notificationData["isLong"] = false;
        notificationData.Add("cellState", GameEngine.CellState.emptyMarked);
        SendData();
        notificationData.Remove("cellState");
    }
    /// <summary>
    /// Entering the tile during a touch acts like a swipe start, so dragging across tiles marks
    /// each one.
    /// </summary>
    protected override void OnTouchEnter()
    {
        OnTouchSwipeStartInside();
    }

    protected virtual void SendData()
    {
        NotificationCenter.instance.sendNotify(NotificationCenter.cellClicked, notificationData);
    }

    /// <summary>
    /// Stopping first cancels a pending switch, so the most recent call decides the final state.
    /// </summary>
    public void activate(Hashtable data)
    {
        StopCoroutine("setActive");
        StartCoroutine("setActive", true);
    }
    public void deactivate(Hashtable data)
    {
        StopCoroutine("setActive");
        StartCoroutine("setActive", false);
    }
    /// <summary>
    /// isActive changes only after two end-of-frame waits, not in the frame that called activate or
    /// deactivate.
    /// </summary>
    IEnumerator setActive(bool active)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        isActive = active;
    }
}
