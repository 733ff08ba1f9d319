/*
 * Draws editor gizmos for the camera's visible area in green. When enabled and a Game exists, it
 * also draws a cyan box at 90 percent of that size.
 */
using UnityEngine;

public class VisibleCamera : MonoBehaviour {
	public bool drawSafeFrame = false;

    public Bounds CameraBounds(Camera c)
    {
        return CameraBounds(c, new Rect(0,0,1,1));
    }

    /// <summary>
    /// Only the rect's width and height are used, as fractions of the full view; the box stays
    /// centred on the camera, so x and y are ignored.
    /// </summary>
    public Bounds CameraBounds(Camera c, Rect safeFrame)
    {
        Vector3 cameraCenter = new Vector3(c.transform.position.x, c.transform.position.y, 0);

        return new Bounds(cameraCenter, new Vector3(c.pixelWidth / (float)c.pixelHeight * c.orthographicSize * 2 * safeFrame.width, c.orthographicSize * 2 * safeFrame.height));
    }

    void OnDrawGizmos()
    {
        Camera cam = GetComponent<Camera>();
        Gizmos.color = Color.green;

        Gizmos.DrawWireCube(CameraBounds(cam).center, CameraBounds(cam).size);

        if (drawSafeFrame && Game.inst != null)
        {
            Rect safeFrameRect = new Rect(0.0f,0.0f, 0.9f, 0.9f);
            Gizmos.color = Color.cyan;

            Gizmos.DrawWireCube(CameraBounds(cam, safeFrameRect).center, CameraBounds(cam, safeFrameRect).size);
        }
        
    }
}
