/*
 * Places the camera each frame in one of two modes. In the perspective mode it orbits the lookAt
 * point using longitude (pitch), latitude (yaw) and perspectiveRadius. In the heads-up mode it is
 * an orthographic camera straight above the table, sized by headsUpRadius. Entering heads-up hides
 * every registered CameraDisabledObject and animates the size so the table fits the window.
 * Leaving it shows them again and puts the camera behind the cue.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraScript : Singleton<CameraScript>
{
    public Vector3 lookAt;
	public Vector3 position;
    public float worldToScreenOrto;
	public float longitude;
	public float latitude;
    public float headsUpRadius;
    public float perspectiveRadius;
    public bool headsUpView = false;

    private int screenWidth;
    private int screenHeight;
    public List<CameraDisabledObject> hideObjects = new List<CameraDisabledObject>();
    /// <summary>
    /// While running, its current offset is added to headsUpRadius. When it finishes, the callback
    /// folds the final offset into headsUpRadius.
    /// </summary>
    private Animation zoomAnimation = new Animation();
	
	void Start ()
    {
		lookAt = new Vector3(0.0f, 1.72f, 0.0f);
        SetDefaultPosition();
    }

    public void SetDefaultPosition()
    {
        longitude = Constants.Camera.defaultLongitude;
        latitude = Constants.Camera.defaultLatitude;
        headsUpRadius = Constants.Camera.defaultRadius;
        perspectiveRadius = Constants.Camera.defaultRadius;
        SetHeadsUpView(false);
    }

    public void OrbitRotate(float x, float y)
    {
        // The yaw step grows with the radius, so a camera farther out turns more for the same
        // input.
        latitude += x * perspectiveRadius;
        latitude = Utility.ClampAngleDeg(latitude);
        longitude -= y;
        longitude = Utility.ClampAngleDeg(longitude, 0.0f, 90.0f);
    }

    public void SetHeadsUpView(bool value)
    {
        // Any running zoom is stopped before the mode changes, because ZoomInOut is ignored while
        // an animation is active.
        zoomAnimation.Stop();

        headsUpView = value;
        GetComponent<Camera>().orthographic = value;

        if (value)
        {
            foreach (CameraDisabledObject o in hideObjects)
            {
                o.gameObject.SetActive(false);
            }

            // 3.5 by 2.0 are half of Constants.Table.visibleWidth and visibleHeight.
            ScaleRadiusToFitScreen(3.5f, 2.0f);
        }
        else
        {
            foreach (CameraDisabledObject o in hideObjects)
            {
                o.gameObject.SetActive(true);
            }

            // Puts the camera behind the cue: its yaw is the cue's plus 180 degrees, and its pitch
            // is the cue's plus underCameraAngle (10).
            longitude = Singleton<Cue>.Instance.longitude + Constants.Cue.underCameraAngle;
            latitude = Utility.ClampAngleDeg(Singleton<Cue>.Instance.latitude + 180.0f);
        }
    }

    private void ScaleRadiusToFitScreen(float x, float y)
    {
        float maxRadius = 0.0f;

        // Orthographic size is half the visible height. On 1920×1080 the ratio 1.78 exceeds 3.5/2
        // = 1.75, so the height limits and maxRadius = 2. On 1024×768 the ratio 1.33 is smaller,
        // so the width limits and maxRadius = 3.5·768/1024 = 2.625.
        if ((float)Screen.width / Screen.height < x / y)
        {
            maxRadius = x * Screen.height / Screen.width;
        }
        else
        {
            maxRadius = y;
        }

        // Animates only the difference to maxRadius; the callback below adds the final offset, so
        // headsUpRadius ends near maxRadius.
        zoomAnimation.Start(1.0f, maxRadius - headsUpRadius, 2, LoopPass.Once, Interpolation.Smoothstep);
        zoomAnimation.invokeWhenFinished = () => { headsUpRadius += zoomAnimation.GetTransform(); };
    }
	
    private void LateUpdate()
    {
        if (headsUpView)
        {
            // The cached size starts at 0, so the first heads-up frame always refits and
            // recomputes worldToScreenOrto.
            if (Screen.width != screenWidth || Screen.height != screenHeight)
            {
                UpdateWindowSizeChanged();
            }

            if (zoomAnimation.IsActive())
            {
                GetComponent<Camera>().orthographicSize = headsUpRadius + zoomAnimation.GetTransform();
                zoomAnimation.Update(Time.deltaTime);
            }
            else
            {
                GetComponent<Camera>().orthographicSize = headsUpRadius;
            }

            if (Camera.main != null)
            {
                // With the camera centred over the origin, world x = 0 maps to the screen centre.
                // This value is therefore how many pixels one world unit spans horizontally.
                worldToScreenOrto = Camera.main.WorldToScreenPoint(new Vector3(1.0f, 0.0f, 0.0f)).x - screenWidth / 2.0f;
                position = new Vector3(0.0f, Constants.Camera.headsUpHeigh, 0.0f);
                transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
                transform.position = position;
            }
        }
        else
        {
            // Rotates (0, 0, -r) by pitch and yaw and offsets it from lookAt, so the camera sits r
            // away facing lookAt. The defaults are pitch 30, yaw -90 and r 4.
            Quaternion rotation = Quaternion.Euler(longitude, latitude, 0.0f);
            Vector3 direction = new Vector3(0.0f, 0.0f, -perspectiveRadius);
            position = rotation * direction + lookAt;
            transform.rotation = rotation;
            transform.position = position;
        }
    }

    public void ZoomInOut(float value)
    {
        // Manual zoom is ignored during the fit animation, and its result is clamped to 1.5–5 in
        // either mode.
        if (zoomAnimation.IsActive() == false)
        {
            if (headsUpView)
            {
                headsUpRadius = Mathf.Clamp(headsUpRadius - value, Constants.Camera.minRadius, Constants.Camera.maxRadius);
            }
            else
            {
                perspectiveRadius = Mathf.Clamp(perspectiveRadius - value, Constants.Camera.minRadius, Constants.Camera.maxRadius);
            }
        }
    }

    private void UpdateWindowSizeChanged()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        if (Camera.main != null)
        {
            worldToScreenOrto = Camera.main.WorldToScreenPoint(Vector3.right).x - screenWidth / 2.0f;
        }
        ScaleRadiusToFitScreen(3.5f, 2.0f);
    }
}
