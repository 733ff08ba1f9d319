/*
 * Shows how far the camera is below the building's roof in whole metres, looking each frame for
 * the tagged roof until one is found.
 */
using UnityEngine;
using TMPro;

public class DistanceMeter : MonoBehaviour {

	TextMeshProUGUI counter = null;

	GameObject roofSection = null;
	Collider2D roofCol = null;

	Camera cam;

	void Awake()
	{
		counter = GetComponent<TextMeshProUGUI>();
		cam = Camera.main;
	}

	public void Reset()
	{
		FindRoof();
	}

	void FindRoof()
	{
		roofSection = GameObject.FindGameObjectWithTag("BuildingTop");

		if (roofSection != null)
		{
			roofCol = roofSection.GetComponent<Collider2D>();
		}
	}

	void Update()
	{
		if (roofSection == null)
		{
			FindRoof();
			return;
		}

		// Example: a roof top at 250.7 and the camera at 100 give 150; above the roof it reads 0.
		float distance = roofCol.bounds.max.y - cam.transform.position.y;

		if (distance < 0f)
			distance = 0f;

		counter.text = ((int)distance).ToString() + "<size=48>M</size>";

	}
}
