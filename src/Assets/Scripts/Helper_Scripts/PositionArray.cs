using UnityEngine;
/*
	This script is used to attach a list of relevant hit asjustment points
	Easier than moving the collider around all the time
	This is used for when we have to move the argo into a hit-frame
*/
public class PositionArray : MonoBehaviour
{
    /// <summary>
    /// Filled in the Inspector; this component only holds the points.
    /// </summary>
    public Vector3[] positions;
}
