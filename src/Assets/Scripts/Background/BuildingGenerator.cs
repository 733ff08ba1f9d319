/*
 * Builds a tilted building from stacked sprite sections and scatters weighted random objects over
 * its face. Awake measures every object's radius once; Reset, called from Start or externally,
 * rebuilds everything. It clears old roots, stacks sections with GenerateBackground up to a target
 * height, fills a grid with non-overlapping objects per data set, rotates the objects to match the
 * building, and then tells other systems to reset. The resulting height and angle are published in
 * static fields that other classes read.
 */
using UnityEngine;

public class BuildingGenerator : MonoBehaviour {

	public Transform buildingSectionGround;
	public Transform buildingSectionTop;
	public Transform ledgeSection;

	public Transform[] buildingSection;

	public Vector2 buildingSize = new Vector2(50, 100);
	public float maxRotation = 5;
	
	public BuildingData[] buildingDataSets;
	
	public bool ledgeBeforeRoof = true;
	
	public Vector2 ledgeFrequency;
	
	public LayerMask layers;
	
	[System.Serializable]
	public class BuildingData {
		public string name;
		public Transform[] objects;
		public float[] objectWeightings;
		public Vector2 segmentSize = new Vector2(10,10);
		public int objectDensity = 3;
		public float maxRotation = 60;
		
		public float weightingTotal {get;set;}
		public float[] objectRadius {get;set;}
		
		/// <summary>
		/// Weighted pick: for weights [1, 3] the total is 4, and a point of 2.5 fails 2.5 &lt; 1,
		/// drops to 1.5, then passes 1.5 &lt; 3, returning index 1.
		/// </summary>
		public int GetRandomObject() {
			float total = 0;
			for (int i = 0; i < objects.Length; i ++) {
				total += objectWeightings[i];
			}
			float randomPoint = Random.value * total;
		     for (int i = 0; i < objects.Length; i++) {
		         if (randomPoint < objectWeightings[i]){
		             return i;
				 }
		         else{
		             randomPoint -= objectWeightings[i];
		         }
		     }
		     // Random.value can reach 1, which puts the point at the total and past every weight;
		     // the last index is then returned.
		     return objects.Length - 1;
		}
		
		/// <summary>
		/// Spawns each prefab far from the scene to read its collider size; the radius is the
		/// larger half-extent, later used for overlap checks, and the copy is destroyed straight
		/// away.
		/// </summary>
		public void StoreRadii () {
			objectRadius = new float[objects.Length];
			
			if (objectWeightings.Length != objects.Length) {
				Debug.LogWarning("Disparity between weightings and objects - check this");
			}
			
			for (int i = 0; i < objects.Length; i ++) {
				Transform prefab = Instantiate(objects[i], new Vector3(999, 999, 999), Quaternion.identity) as Transform;
				objectRadius[i] = Mathf.Max(prefab.GetComponent<Collider2D>().bounds.extents.x, prefab.GetComponent<Collider2D>().bounds.extents.y);
				Destroy(prefab.gameObject);
				weightingTotal += objectWeightings[i];
			}
		}
	}

	/// <summary>
	/// Both start at 0, so the first section pick in GenerateBackground always rolls again; they
	/// carry over between resets.
	/// </summary>
	private int lastSectionIndex;
	private int currentSectionIndex;

	private float targetHeight;
	private float currentHeight;
	
	/// <summary>
	/// Set by GenerateBackground; Ground.XOffset reads buildingAngle.
	/// </summary>
	public static float buildingHeight;
	public static float buildingAngle;
	
	private GameObject buildingRoot;
	private GameObject collidableObjects;
	
	private void Awake () {
		foreach (BuildingData set in buildingDataSets) {
			set.StoreRadii();
		}
	}
	
	/// <summary>
	/// Order matters: the offset and height are reset first, and old roots are removed immediately
	/// so a rebuild in the same frame does not stack new sections on top of them.
	/// </summary>
	public void Reset () {
		GetComponent<BuildingMovementOffset>().Reset();
		currentHeight = 0;

		if (buildingRoot != null) {
			DestroyImmediate(buildingRoot);
		}
		
		if (collidableObjects != null) {
			DestroyImmediate(collidableObjects);
		}

		
		buildingRoot = new GameObject("Building Root");
		buildingRoot.transform.parent = transform;
		
		collidableObjects = new GameObject("Objects");
		collidableObjects.transform.parent = transform;

		float rotation = Random.Range(-maxRotation, maxRotation);
		// Object fill height is maxHeight scaled by the ground speed, never less than maxHeight
		// itself.
		float min = Mathf.Max(1, Ground.movementSpeed);
		float maxHeight = buildingSize.y;
		
		// A positive requested height from Game overrides buildingSize.y.
		if (Game.inst.NextBuildingHeight > 0) {
			maxHeight = Game.inst.NextBuildingHeight;
		}
		
		GenerateBackground(maxHeight, rotation);
		foreach (BuildingData set in buildingDataSets) {
			GenerateObjects(set, maxHeight * min);
		}
		// Turns the objects by the same angle GenerateBackground gave the building, then detaches
		// them so later moves of this building do not carry them.
		collidableObjects.transform.Rotate(0,0,rotation);
		collidableObjects.transform.parent = null;
		AudioController.Play ("Wind", new Vector3(0, maxHeight), null);

		Game.inst.PlaceChars();
		
		if (FindObjectOfType<DistanceMeter>() != null) {
			FindObjectOfType<DistanceMeter>().Reset();
		}
		if (FindObjectOfType<PlayerTracker>() != null) {
			FindObjectOfType<PlayerTracker>().Reset();
		}
	}
	
	private void Start () {
		Reset();
	}
	
	private void DrawBounds(Bounds bounds, Color color) {
		Vector3 bl = bounds.min;
		Vector3 tl = new Vector3(bounds.min.x, bounds.max.y, 0);
		Vector3 tr = bounds.max;
		Vector3 br = new Vector3(bounds.max.x, bounds.min.y, 0);
		
		Debug.DrawLine(bl, tl, color , 10.0f);
		Debug.DrawLine(tl, tr, color , 10.0f);
		Debug.DrawLine(tr, br, color , 10.0f);
		Debug.DrawLine(br, bl, color , 10.0f);

	}

	/// <summary>
	/// Divides a buildingSize.x-wide area into cells. For example, width 50, cell 10 and height 100
	/// give 5 columns and 10 rows, so n = 50 cells; columns start at x = −25, making cell 0's
	/// centre (−20, 5).
	/// </summary>
	public void GenerateObjects(BuildingData bd, float buildingHeight) {
		int numSegmentsX = (int)(buildingSize.x / bd.segmentSize.x);
		int n = numSegmentsX * (int)(buildingHeight / bd.segmentSize.y);
		
		float buildingStartPosX = -(numSegmentsX * .5f) * bd.segmentSize.x;
						
		// Holds one circle collider per placed object so later casts see objects already placed in
		// this call.
		GameObject temporaryColliders = new GameObject("tempColliders");
		
		for (int i = 0; i < n; i ++) {
			int offsetX = i % numSegmentsX;
			int offsetY = i / numSegmentsX;
			
			Bounds segmentBounds = new Bounds(
				new Vector3(
					buildingStartPosX + (offsetX + .5f) * bd.segmentSize.x,
					bd.segmentSize.y * (offsetY + .5f),
					0),
				new Vector3(bd.segmentSize.x, bd.segmentSize.y, 1));
			
			int failCount = 0;
			int spawnCount = 0;
			
			// Each cell stops after objectDensity successful spawns or objectDensity overlapping
			// tries, whichever comes first.
			while (failCount < bd.objectDensity && spawnCount < bd.objectDensity) {
				int objectType = bd.GetRandomObject();
				
				Bounds bounds = segmentBounds;
				
				Vector2 pos = new Vector2(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y));
				
				// Zero direction and zero distance make this a pure overlap test at pos.
				RaycastHit2D hit = Physics2D.CircleCast(pos, bd.objectRadius[objectType], Vector2.zero, 0, layers);
				
				if (hit.transform == null) {
					float prefabRotation = Random.Range(-bd.maxRotation, bd.maxRotation);
					Transform newStructure = Instantiate(bd.objects[objectType], pos, Quaternion.Euler(0, 0, prefabRotation)) as Transform;
					newStructure.parent = collidableObjects.transform;
					CircleCollider2D coll = temporaryColliders.AddComponent<CircleCollider2D>();
					coll.offset = pos;
					coll.radius = bd.objectRadius[objectType];
					// Put on the Platforms layer, so later casts detect it only if layers includes
					// that layer.
					coll.gameObject.layer = LayerMask.NameToLayer("Platforms");
					spawnCount++;
				} else {
					failCount ++;
				}
			}
		}
		
		Destroy(temporaryColliders);
	}
	
	/// <summary>
	/// Returns the spawned section's height, read from the collider when usecollision is true (used
	/// for ledges) and from the sprite otherwise.
	/// </summary>
	float SpawnSection(Transform parentTransform, Transform section, Vector3 position, Quaternion rotation, bool usecollision = false) {
		Transform temp = Instantiate(section, position, rotation) as Transform;
		temp.parent = parentTransform;
		float height;
		if (usecollision) {
			height = temp.GetComponent<Collider2D>().bounds.size.y;
		} else {
			height = temp.GetComponent<SpriteRenderer>().bounds.size.y;
		}
		return height;
	}

	/// <summary>
	/// Stacks ground, a ledge, then random sections until currentHeight reaches maxHeight, adding a
	/// ledge after every n sections, with n drawn from ledgeFrequency inclusive. It finishes with
	/// an optional ledge and the roof, so the final height can exceed maxHeight.
	/// </summary>
	public void GenerateBackground (float maxHeight, float buildingRotation) {
		currentHeight += SpawnSection(buildingRoot.transform, buildingSectionGround, new Vector3(0, currentHeight), Quaternion.identity);
		currentHeight += SpawnSection(buildingRoot.transform, ledgeSection, new Vector3(0, currentHeight), Quaternion.identity, true);

		int n = Random.Range((int) ledgeFrequency.x, (int)ledgeFrequency.y + 1);

		while (currentHeight < maxHeight) {
			// Rerolls until the section differs from the previous one, so the same section never
			// appears twice in a row.
			while (currentSectionIndex == lastSectionIndex) {
				currentSectionIndex = Random.Range(0, buildingSection.Length);
			}
			if (n == 0) {
				currentHeight += SpawnSection(buildingRoot.transform, ledgeSection, new Vector3(0, currentHeight), Quaternion.identity, true);
				n = Random.Range((int) ledgeFrequency.x, (int)ledgeFrequency.y + 1);
			} else {
				currentHeight += SpawnSection(buildingRoot.transform, buildingSection[currentSectionIndex], new Vector3(0, currentHeight), Quaternion.identity);
				n --;
			}
			
			lastSectionIndex = currentSectionIndex;
		}

		if (ledgeBeforeRoof) {
			currentHeight += SpawnSection(buildingRoot.transform, ledgeSection, new Vector3(0, currentHeight), Quaternion.identity, true);
		}
		currentHeight += SpawnSection(buildingRoot.transform, buildingSectionTop, new Vector3(0, currentHeight), Quaternion.identity);

		
		// The whole building turns about this object's pivot after stacking, so sections are
		// stacked straight up before the tilt is applied.
		transform.Rotate(0, 0, buildingRotation);
		buildingAngle = buildingRotation;
		buildingHeight = currentHeight;
	}
}
