/*
 * Spreads the content objects evenly across the part of the bar that stays visible between the two
 * corner pieces, once in Awake. The visible width comes from MainScript.width and the static
 * BarCornersScript.contentSize, so the layout uses whatever values those hold when this Awake
 * runs.
 */
using UnityEngine;

public class BarContentScript : MonoBehaviour
{
    public GameObject[] content;
	private float barSize;
	
	private float visibleBarSize;
	
	private float itemSize;
	
	private float spacing;
	
	private float hiddenPadding;

	void Awake()
    {
		if (content.Length == 0)
			return;
		
		barSize = gameObject.renderer.bounds.size.x;
		
		visibleBarSize = MainScript.width - 2*BarCornersScript.contentSize;
		
		itemSize = content[0].renderer.bounds.size.x;
		
		// Equal gaps before, between and after the items. For example, 800 visible with three
		// items 100 wide gives (800-300)/4 = 125.
		spacing = (visibleBarSize - content.Length*itemSize)/(content.Length+1);

		// Half of the bar's extra width beyond the visible part.
		hiddenPadding = (barSize - visibleBarSize)/2;
		
		for (int i = 0; i < content.Length; i++)
		{
			float x = hiddenPadding + gameObject.renderer.bounds.min.x + spacing + content[i].renderer.bounds.size.x/2 + i*(itemSize + spacing);
			content[i].transform.position = new Vector3(x, content[i].transform.position.y, content[i].transform.position.z);
		}
	}
	
	void Start ()
    {
	}
}
