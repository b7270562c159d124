/*
 * Tilts the object in step with the device accelerometer. On every physics step while enabled, it
 * stops this transform's running tweens and starts a short tween toward a new local rotation.
 */
using Prime31.ZestKit;
using Tools;
using UnityEngine;

/// <summary>
/// Parallax tilt driven by the device accelerometer.
/// </summary>
public class ParallaxAccelerometer : Singleton<ParallaxAccelerometer>
{
    public float Sensitivity = 1f;

    public float SmoothSpeed = 1f;

    private float xTilt;

    private float yTilt;

    private bool enableParallax;

    private Vector3 targetPos = Vector3.zero;

    private Vector3 originalPos = Vector3.zero;

    private Vector3 originalRot = Vector3.zero;

    protected override void Start()
    {
        base.Start();

        this.originalPos = this.gameObject.transform.position;
        this.enableParallax = true;
    }

    protected override void FixedUpdate()
    {
        if (!this.enableParallax)
        {
            return;
        }

        this.xTilt = Input.acceleration.x;
        this.yTilt = Input.acceleration.y;

        ZestKit.instance.stopAllTweensWithTarget(this.transform, false);

        // Pitch comes from the y reading ×25 and yaw from the x reading ×−50, while z is kept as
        // is. For example, x 0.2 and y −0.1 give (−2.5, −10, z).
        this.transform.ZKlocalEulersTo(new Vector3(this.yTilt * 25f, -this.xTilt * 50, this.transform.localEulerAngles.z), 0.028f).start();
    }

    /// <summary>
    /// Stops new tweens from starting; the current rotation is left where it is.
    /// </summary>
    public void DisableParallax()
    {
        this.enableParallax = false;
    }
}
