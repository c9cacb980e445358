/*
 * Builds a category's background from a left piece, a number of center pieces and a right piece,
 * all scaled together to fill the bounds of the parent category. It reads the parent's bounds and
 * icon count, so the parent CategoryScript must have finished laying out its icons before
 * initCategoryBG runs.
 */
using UnityEngine;
using NorvaBex.Utils;

public class CategoryBackgroundScript : MonoBehaviour {
	public GameObject leftModulePrefab;
	public GameObject centerModulePrefab;
	public GameObject rightModulePrefab;
	
	/// <summary>
	/// Looked up from the parent transform on each access, so this object must sit directly under a
	/// CategoryScript.
	/// </summary>
	CategoryScript category{
		get{return transform.parent.GetComponent<CategoryScript>();}
	}
	
	public void initCategoryBG(){
		transform.position = category.bounds.center;
		transform.SetZ(category.transform.position.z + 5);
		
	// Calcola la quantità di moduli centrali
		int nPads = Mathf.RoundToInt((category.icons.Count - 8) / 32f);
		// nPads adds one center piece per 32 icons beyond the first 8, rounded: 40 icons give
		// (40-8)/32 = 1 piece and 72 give 2. spriteSize is the natural width of the assembled
		// strip before scaling, with the center piece's height.
		Vector2 spriteSize = new Vector2(leftModulePrefab.renderer.bounds.size.x
									   + rightModulePrefab.renderer.bounds.size.x
									   + nPads * centerModulePrefab.renderer.bounds.size.x
									   , centerModulePrefab.renderer.bounds.size.y);
		
	// Stretchiamo per le dimensioni della categoria
		Vector2 size = category.bounds.size;
		// Per-axis ratio of the category size to that natural size; each piece multiplies its own
		// prefab scale by it, so all pieces stretch by the same factor.
		Vector3 scale = ((Vector3) size).Div(spriteSize);
		
	// Crea componente sinistro
		var leftModule = (GameObject) Instantiate(leftModulePrefab);
		leftModule.transform.parent = transform;
		leftModule.transform.localPosition = Vector3.zero;
		leftModule.transform.localScale = scale.Mul(leftModule.transform.localScale);
		// Pinned to the category's left edge, half its width left of the center.
		leftModule.transform.SetLocalLeft(-size.x / 2);
		
	// Crea componente centrali
		float previousModule = leftModule.renderer.bounds.max.x;
		for(int i = 0; i < nPads; i++){
			var centerModule = (GameObject) Instantiate(centerModulePrefab);
			centerModule.transform.parent = transform;
			centerModule.transform.localPosition = Vector3.zero;
			centerModule.transform.localScale = scale.Mul(centerModule.transform.localScale);
			centerModule.transform.SetLeft(previousModule);
			previousModule = centerModule.renderer.bounds.max.x;
		}
		
	// Crea componente destro
		var rightModule = (GameObject) Instantiate(rightModulePrefab);
		rightModule.transform.parent = transform;
		rightModule.transform.localPosition = Vector3.zero;
		rightModule.transform.localScale = scale.Mul(rightModule.transform.localScale);
		// Pinned to the category's right edge, apart from the chain of center pieces.
		rightModule.transform.SetLocalRight(size.x / 2);
	}
}
