/*
 * Draws a projectile parabola on a LineRenderer from a launch speed and angle under the scene's
 * gravity. CalculateArcArray samples resolution + 1 evenly spaced points from x = 0 to the
 * flat-ground range, and CalculateArcPoint gives each height; callers set velocity, then call
 * RenderArc.
 */
using UnityEngine;

public class LaunchArcRenderer : MonoBehaviour
{
    public int resolution = 10;
    
     public LineRenderer lr;
    public float velocity;
    public float angle;
    private float g;
    private float radianAngle;
    private float startHeight;

    private void Awake()
    {
        if (lr == null)
        {
            lr = GetComponent<LineRenderer>();
        }

        // Gravity's magnitude is read only once, so later changes to Physics.gravity do not reach
        // the arc.
        g = Mathf.Abs(Physics.gravity.y);
        startHeight = transform.position.y;
    }

    private void OnDisable()
    {
        lr.enabled = false;
    }

    private void OnEnable()
    {
        lr.enabled = true;
    }

    private void Start()
    {
        RenderArc();
    }

    public void RenderArc()
    {
        lr.SetVertexCount(resolution + 1);
lr.SetPositions(CalculateArcArray());
    }
    
    private Vector3[] CalculateArcArray()
    {
        Vector3[] arcArray = new Vector3[resolution + 1];
        
        radianAngle = Mathf.Deg2Rad * angle;
        // Range on level ground, v²·sin(2θ)/g: for v = 10, θ = 45° and g = 9.81 it is about 10.19,
        // and the midpoint sample (t = 0.5, x ≈ 5.10) lands at y ≈ 2.55, the apex.
        float maxDistance =
            (velocity * velocity * Mathf.Sin(2 * radianAngle)) / g;

        for(int i=0; i <=resolution; i++)
        {
            float t = (float) i / resolution;
            arcArray[i] = CalculateArcPoint(t, maxDistance);
        }

        return arcArray;
    }
    
    private Vector3 CalculateArcPoint(float t, float maxDistance)
    {
        float x = t * maxDistance;
        float y = x * Mathf.Tan(radianAngle) - (g * x* x) / (2* velocity * velocity * Mathf.Cos(radianAngle) * Mathf.Cos(radianAngle));
        
        return new Vector3(x,y);
        
        //y= x tan tetha - gx2/2v02 cos2
    }
}
