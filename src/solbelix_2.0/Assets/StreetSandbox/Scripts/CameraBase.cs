/*
 * Provides an orthographic follow camera whose starting size depends on screen orientation. It
 * eases toward a target point kept inside the ground's horizontal extents and above its base. It
 * can also run a timed zoom that blends Time.timeScale. Subclasses set target before calling
 * base.Update; DoZoom starts a zoom that Update advances and finishes through an end callback.
 */
using UnityEngine;

[System.Serializable]
public class fovSettings
{
    public float defaultFOV;
    public float zoomFOV;
    public float min;
    public float max;
    public float osiThreshold;
}

public class CameraBase : MonoBehaviour {
	public Vector3 m_cameraOffset;
    public float impactZoomsize;
	public float zoomTime;
	public float zoomTimeScale;
	public float landscapeFOV = 10;
	public float portraitFOV = 16;
    public float maxCameraSpeed = 1000;
    public float _constantMoveSpeed = 6;
    public fovSettings landscapeFOVSettings;
    public fovSettings portraitFOVSettings;
    protected fovSettings currentFOVSettings;

	protected float originalSize;
	protected float distAboveGround;
    protected Vector3 target;
    protected Transform targetChar;
	protected float cameraMovementSpeed;

	float floorDepth = 1;

	//zoom stuff
	float zoomProgress;
	float startSize;
	float targetSize;
	float startTimescale;
	float targetTimescale;
	Vector3 currentPos;
	Vector3 startPos;
	Vector3 targetPos;
	bool isZooming = false;

	//callback variables
	Transform myCaller;
	public delegate void ZoomEndFunc(Transform caller);
	ZoomEndFunc endZoom;

	public bool IsZooming()
    {
		return isZooming;
	}
	public void DoZoom(bool zoomIn, Transform caller){
		isZooming = true;
		zoomProgress = 0;
		startSize = GetComponent<Camera>().orthographicSize;
		startPos = transform.position;
		startTimescale = Time.timeScale;
		if(zoomIn)
		{
			targetSize = impactZoomsize;
			targetTimescale = zoomTimeScale;
			myCaller = caller;
			endZoom = EndZoomIn;
		
		} else {
			targetSize = originalSize;
			targetTimescale = 1;
			myCaller = caller;
			endZoom = EndZoomOut;
		}
	}
	
	void EndZoomIn(Transform caller){
		Time.timeScale = zoomTimeScale;
		isZooming = false;
		caller.SendMessage("EndZoom", SendMessageOptions.DontRequireReceiver);
	}
	void EndZoomOut(Transform caller){
		Time.timeScale = 1;
		isZooming = false;
	}
	
	//utility functions for camera
	public Bounds CameraBounds(){
		Vector3 cameraCenter = new Vector3(transform.position.x, transform.position.y, 0);
		// Width is aspect times full height: at 1920x1080 with size 10 the box is about 35.6 by 20
		// world units.
		return new Bounds(cameraCenter, new Vector3(((float)GetComponent<Camera>().pixelWidth / (float)GetComponent<Camera>().pixelHeight) * GetComponent<Camera>().orthographicSize * 2, GetComponent<Camera>().orthographicSize * 2));
	}

    // Use this for initialization
    public virtual void Awake ()
    {

        // Destroy takes effect at the end of the frame, so the rest of Awake still runs.
        if (Game.inst == null)
        {
            Debug.LogWarning("No Game found, destroying camera for now");
            GameObject.Destroy(gameObject);
        }
        // An aspect of 1 or wider counts as landscape; 16:9 gives 1.78 and uses the landscape
        // settings.
        if (GetComponent<Camera>().aspect >= 1.0f)
        {
            currentFOVSettings = landscapeFOVSettings;
        }
        else
        {
            currentFOVSettings = portraitFOVSettings;
        }
        GetComponent<Camera>().orthographicSize = currentFOVSettings.defaultFOV;
        // This is the size a zoom-out returns to.
        originalSize = GetComponent<Camera>().orthographicSize;
        distAboveGround = transform.position.y - Ground.Height();
    }

    public float ActualHeight()
    {
        return distAboveGround;
    }

	public void SetTarget(Transform targetTransform) 
    {
        targetChar = targetTransform;
        target = targetTransform.position;

        // Snaps straight to the new target instead of easing there.
        transform.position = OffsetTargetPosition(target);
	}

    public Vector3 OffsetTargetPosition(Vector3 pos)
    {
        float halfWidth = CameraBounds().extents.x;
        float estX = Ground.XOffset(pos.y);
        // X is clamped so the view's edges stay within the ground extents shifted by
        // Ground.XOffset at that height. Y never drops below Ground.basePos plus the half-height,
        // which keeps the bottom edge above the base. Z comes from the offset alone.
        return new Vector3(Mathf.Clamp(pos.x, -Ground.XExtents() + estX + halfWidth, Ground.XExtents() + estX - halfWidth),
            Mathf.Max(pos.y + m_cameraOffset.y, Ground.basePos + GetComponent<Camera>().orthographicSize),
            m_cameraOffset.z);
    }

    public virtual void Reset()
    {
        GetComponent<Camera>().orthographicSize = currentFOVSettings.defaultFOV;
        transform.position = OffsetTargetPosition(target);
    }

	protected virtual void Start(){
	}

    protected virtual void Update()
    {
        // Refreshed before the isPlaying check, so ActualHeight stays current while paused.
        distAboveGround = transform.position.y - Ground.Height();        

        if (!Game.isPlaying) return;

        transform.position = Vector3.MoveTowards(transform.position, OffsetTargetPosition(target), cameraMovementSpeed * Time.deltaTime);

        //do zoom block
        if (isZooming && Game.camMode == Game.CameraMode.split){
			// Runs only in split mode; in other modes isZooming stays true and the zoom waits.
			if(zoomProgress < zoomTime){
				GetComponent<Camera>().orthographicSize= Mathf.Lerp(startSize,targetSize, zoomProgress / zoomTime);
				// Time.deltaTime is scaled, so as timeScale falls during a zoom-in, the zoom takes
				// longer in real time.
				zoomProgress += Time.deltaTime;
				Time.timeScale = Mathf.Lerp(startTimescale, targetTimescale, zoomProgress / zoomTime);
			} else {
				// EndZoomIn holds the slowed timeScale and notifies the caller through EndZoom;
				// EndZoomOut restores 1 without notifying.
				endZoom(myCaller);
			}
		}
    }
	
	
}
