/*
 * Fades this object's material as it nears the screen edge. Each frame it takes the distance from
 * the object's position to the inner edge of MainScript.screenBounds and maps it to an alpha value
 * when it falls inside threshold. The nested Alpha helper writes that value either to an "_Alpha"
 * float or to the alpha of "_Color", whichever the material has.
 */
using UnityEngine;

using NorvaBex.Utils;

// Fade dell'elemento in funzione della distanza dal margine del container
public class ElementLateralFade : MonoBehaviour {
	private Alpha alpha;
	
	public bool fadeX = true;
	public Vector2 threshold = new Vector2(100, 100);
	
	public bool fadeY = false;
	
	private Vector2 position{
		get{return transform.position;}
	}
	
	private Vector2 size{
		get{return gameObject.renderer.bounds.extents;}
	}
	
	private Bounds bounds{
		get{return MainScript.screenBounds;}
	}
	
	void Start(){
		alpha = new Alpha(gameObject.renderer.material);
	}
	
	void Update(){
		Vector2 dist = bounds.InnerDistance(position);
		
		float val = 1f;
		// Outside the threshold band the value stays 1, so the object is fully opaque away from
		// the edges.
		if(fadeX && dist.x < threshold.x){
			val *= Utils.linearMap(dist.x, 0, threshold.x);
		}
		
		if(fadeY && dist.y < threshold.y){
			// The vertical factor is combined with Min rather than multiplied, so the closer edge
			// sets the alpha.
			val = Mathf.Min(Utils.linearMap(dist.y, 0, threshold.y), val);
		}
		
		alpha.value = val;
	}

	#region Utility
	private class Alpha{
		Material material;
		enum AlphaType{Alpha, Color, None};
		AlphaType alphaType;
		
		public Alpha(Material material){
			this.material = material;
			// "_Alpha" wins when both properties exist; with neither, setting value does nothing.
			if(material.HasProperty("_Alpha")){
				alphaType = AlphaType.Alpha;
			}else if (material.HasProperty("_Color")){
				alphaType = AlphaType.Color;
			}else{
				alphaType = AlphaType.None;
				Logger.debugLog("Alpha - The object has no alpha property");
			}
		}
		
		public float value{
			set{
				switch(alphaType){
					case AlphaType.Alpha:
						material.SetFloat("_Alpha", value);
						break;
					case AlphaType.Color:
						Color c = material.GetColor("_Color");
						c.a = value;
						material.SetColor("_Color", c);
						break;
				}
			}
		}
	}
	#endregion
}
