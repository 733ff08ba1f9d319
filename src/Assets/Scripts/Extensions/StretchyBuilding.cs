/*
 * Builds a building sprite stack that fills its RectTransform's height, in the editor as well.
 * Update creates a Top Section child if it is missing, calls Rebuild whenever the rect height
 * changes, and copies the root SpriteRenderer's sorting layer and order to every child when they
 * change. Rebuild trims sections above a shrunken rect, then stacks fill sections and places the
 * top section above them.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class StretchyBuilding : MonoBehaviour {
	RectTransform rec;
	public Sprite baseSprite;
	public Sprite fillSprite;
	public Sprite topSprite;
	float rectHeight = 0;
	GameObject topObj;
	/// <summary>
	/// The top section object; fill sections are instantiated from it, and Update creates it when
	/// empty.
	/// </summary>
	[SerializeField]
	GameObject childPrefab;

	/// <summary>
	/// Total height of the stacked fill sections, which is where the next one goes.
	/// </summary>
	[SerializeField]
	float buildingHeight = 0;
	int cachedSortOrder;
	int cachedSortLayerID;
	SpriteRenderer sr;

	void SetOrdering(){
		foreach (SpriteRenderer i in GetComponentsInChildren<SpriteRenderer>()){

			// Caching the copied values keeps Update's change check quiet until the root's sorting
			// changes again.
			i.sortingLayerID = cachedSortLayerID = sr.sortingLayerID;
			i.sortingOrder = cachedSortOrder = sr.sortingOrder;
		}
	}

	/// <summary>
	/// Unity also calls Reset when the component is added or reset in the Inspector. It deletes
	/// every fill section, restores the top sprite and rebuilds from zero height.
	/// </summary>
	public void Reset(){

		foreach (SpriteRenderer i in GetComponentsInChildren<SpriteRenderer>()){
			if (i.gameObject == childPrefab || i.gameObject == gameObject)continue;
			DestroyImmediate(i.gameObject);
		}
		if (childPrefab != null)childPrefab.GetComponent<SpriteRenderer>().sprite = topSprite;
		buildingHeight = 0;
		if (rec != null && fillSprite != null)Rebuild();
	}

	void Rebuild(){
		// When the rect has shrunk below the built height, this removes sections above it and
		// recounts the height from those kept.
		if (rec.rect.height < buildingHeight){
			buildingHeight = 0;
			foreach (SpriteRenderer i in GetComponentsInChildren<SpriteRenderer>()){
				if (i.gameObject == childPrefab || i.gameObject == gameObject)continue;
				if (i.transform.position.y > rec.rect.height){
					DestroyImmediate(i.gameObject);
				}else{
					buildingHeight += i.bounds.size.y;
				}
			}
		}
		// Adds whole fill sections only. Example: a 100-unit rect with 30-unit fill sprites and
		// nothing built gives n = 3 and buildingHeight 90.
		for (int i = 0, n = (int)((rec.rect.height-buildingHeight)/fillSprite.bounds.size.y) ; i < n ; i++){
			GameObject obj = Instantiate(childPrefab);
			obj.name = "Building Section";
			obj.transform.position = rec.anchoredPosition;
			obj.transform.parent = transform;

			var sr = obj.GetComponent<SpriteRenderer>();
			sr.sprite = fillSprite;
			sr.sortingLayerID = this.sr.sortingLayerID;
			sr.sortingOrder = this.sr.sortingOrder;
			obj.transform.localPosition += new Vector3(0, buildingHeight);
			buildingHeight += sr.bounds.size.y;

		}
		childPrefab.transform.position = (rec.anchoredPosition + new Vector2(0, buildingHeight));
	}
	
	void Update () {
		if (rec == null){
			rec = GetComponent<RectTransform>();
			sr = GetComponent<SpriteRenderer>();
		}

		if (childPrefab == null){
			childPrefab = new GameObject();
			childPrefab.name = "Top Section";
			SpriteRenderer sr = childPrefab.AddComponent<SpriteRenderer>();
			if (topSprite != null)sr.sprite = topSprite;
			childPrefab.transform.position = rec.anchoredPosition;
			childPrefab.transform.parent = transform;
		}

		if (rec.rect.height != rectHeight){

			// Without a fill sprite nothing is built and rectHeight isn't updated, so the check
			// repeats every frame.
			if (fillSprite == null)return;
			Rebuild();
			rectHeight = rec.rect.height;
		}
		if (sr != null){
			if (sr.sortingLayerID != cachedSortLayerID || sr.sortingOrder != cachedSortOrder){
				SetOrdering();
			}
		}else{
			sr = GetComponent<SpriteRenderer>();
		}
	}
}
