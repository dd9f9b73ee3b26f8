/*
 * Builds and samples a jump arc. buildCurve lays down 2·curveBend points of a rising-then-falling
 * height profile, takes their horizontal positions from a pathObject and stores the result in
 * v3Dcurve. Callers grow the arc with increaseCurveLenght, or change curveScale and call
 * rebuildCurve. getNextFlyPos returns a target a few points ahead of the one nearest a given
 * position, advancing closestPoint and setting reachedEndOfCurve near the end. resetArc returns
 * the sizes to their minimum and marks the curve finished; closestPoint, curveVertices and
 * reachedEndOfCurve are read by the caller between calls.
 */
using UnityEngine;

public class arcCurve : MonoBehaviour
{
    [HideInInspector]
    public LineRenderer lines;
    [HideInInspector]
    public pathObject arcOrientation;
    public stageData stage;

    public bool debugCurve = false;
    public bool showCurve = false;
    public float minCurveScale = 6;
    public float minCurveBend = 20;

    public float maxCurveScale = 14;
    public float maxCurveBend = 40;

    private bool canIncreaseCurve = true;
    private float curveHeight = 1;

    public float curveBend = 50;
    public float curveScale = 12;
    public int curveVertices = 10;
    private float curveU = 1;
    private float curveV = 1;
    [HideInInspector]
    public bool reachedEndOfCurve = false;

    [HideInInspector]
    public float curveAngle = 100;
    private float baseCurveAngle = 10;
    private float angleStep = 1;
    private float angle_to = 15;
    private float angle_from = 180;
    private bool setPlayerPosition = true;

    /// <summary>
    /// Only ever reset to 50 in this class; the jump code compares it with curveVertices + 5.
    /// </summary>
    [HideInInspector]
    public float nextPointDist = 50;
    [HideInInspector]
    public float idealNPDist = 0;

    /// <summary>
    /// Index of the current target point, clamped by getNextFlyPos to 1..curveVertices−1.
    /// </summary>
    [HideInInspector]
    public int closestPoint = 0;
    private int lastPoint;
    private float closestPointDist = 0;
    private float dist;

    Vector3 playerPosition;
    [HideInInspector]
    public float playerRotation = 0.0f;
    Vector2 pointRotation;
    int increaseDelay;
    int steps;
    float angleDiff;
    Vector3 vrNull = Vector3.zero;
    /// <summary>
    /// Both point buffers hold 99 entries and a build writes 2·curveBend of them, so curveBend must
    /// stay at or below 49; the default maximum of 40 uses 80.
    /// </summary>
    Vector3[] v2DCurve;
    [HideInInspector]
    public Vector3[] v3Dcurve;
    [HideInInspector]
    public Vector3 curveCenter;

    [HideInInspector]
    public GameObject[] curveObjects;
    Color curveColor;
    Vector3 curve3D;
    float angle;
    Vector3 newCurvePos;
    Vector3 oldCurvePos;


    /// <summary>
    /// Allocates the point buffers before the first build, since buildCurve writes into them.
    /// </summary>
    public void Start()
    {
        v2DCurve = new Vector3[99];
        v3Dcurve = new Vector3[99];
        buildCurve(vrNull, true);
    }

    /// <summary>
    /// Grows scale and bend by val, clamps each at its maximum and rebuilds from the same anchor.
    /// Each 0.5 of bend adds one point to the curve.
    /// </summary>
    public void increaseCurveLenght(float val)
    {
        increaseDelay = 0;

        if (!reachedEndOfCurve && increaseDelay <= 0)
        {
            increaseDelay = 5;

            curveScale += val;

            curveBend += val;

            if (curveScale > maxCurveScale)
            {
                curveScale = maxCurveScale;
            }

            if (curveBend > maxCurveBend)
            {
                curveBend = maxCurveBend;
            }

            buildCurve(vrNull, false);
        }
    }

    public void rebuildCurve()
    {
        buildCurve(vrNull, false);
    }

    /// <summary>
    /// curveHeight equals curveScale, so curveV equals curveBend and the angle sweeps from +bend to
    /// −bend one degree per point: bend 20 gives 40 points, bend 40 gives 80. curveU is
    /// scale²/bend, which is 6²/20 = 1.8 at the minimum and 14²/40 = 4.9 at the maximum.
    /// </summary>
    public void buildCurve(Vector3 pr, bool setPr)
    {

        // Any build, including a rebuild, revives a finished curve.
        reachedEndOfCurve = false;

        lines = gameObject.GetComponent<LineRenderer>();

        if (!stage)
        {
            stage = GameObject.Find("1_ROAD").GetComponent<stageData>();
        }

        if (!arcOrientation)
        {
            arcOrientation = GameObject.Find("curveObject").GetComponent<pathObject>();
        }


        // A fresh build resets to minimum size, anchors at pr and starts tracking at point 1. A
        // rebuild keeps the anchor and the current sizes.
        if (setPr)
        {
            curveScale = minCurveScale;
            curveBend = minCurveBend;
            playerPosition = pr;
            setPlayerPosition = true;
            if (!debugCurve)
            {
                curveAngle = baseCurveAngle;
            }

            curveColor = Color.yellow;

            closestPoint = 1;
        }

        curveHeight = curveScale;

        curveU = (curveHeight / curveBend) * curveScale;
        curveV = (curveBend / curveHeight) * curveScale;


        newCurvePos = playerPosition;
        oldCurvePos = playerPosition;

        curveAngle = curveU;
        angle_from = curveV;
        angle_to = -angle_from;


        angle = angle_from;

        angleDiff = angle_to - angle_from;
        steps = (int)Mathf.Abs(angleDiff);

        curveVertices = steps;
        angleStep = steps;

        curveColor.b -= 0.05f;
        curveColor.g -= 0.05f;

        // With curveCenter at zero, each point steps curveU·(cos, sin) of its angle from the
        // previous one. The profile rises while the angle is positive and falls afterwards, and
        // idealNPDist ends as that step length.
        for (int i = 0; i < curveVertices; i++)
        {
            idealNPDist = Vector3.Distance(oldCurvePos, newCurvePos);
            oldCurvePos = newCurvePos;

            angle = angle_from + (angleDiff / angleStep) * i;

            newCurvePos.x -= (curveCenter.x - curveAngle) * Mathf.Cos(angle * Mathf.Deg2Rad);
            newCurvePos.y -= (curveCenter.y - curveAngle) * Mathf.Sin(angle * Mathf.Deg2Rad);

            v2DCurve[i] = newCurvePos;
            v3Dcurve[i] = curve3D;

        }

        // The path object supplies horizontal positions. Only points it covers take x and z from
        // it, while height always comes from the 2D profile.
        arcOrientation.updatePathPoints(setPr, idealNPDist);

        for (int i = 0; i < curveVertices; i++)
        {
            if (i < arcOrientation.pathPoints.Length)
            {
                v3Dcurve[i].x = arcOrientation.pathPoints[i].x;
                v3Dcurve[i].y = v2DCurve[i].y;
                v3Dcurve[i].z = arcOrientation.pathPoints[i].z;

                if (showCurve)
                {
                    lines.SetWidth(5.0f, 5.0f);
                    lines.SetVertexCount(v3Dcurve.Length);
                    lines.SetPosition(i, v3Dcurve[i]);
                }
            }

        }


    }

    /// <summary>
    /// Marks the curve finished so the jump stops steering along it, and drops tracking to 0 until
    /// the next fresh build sets it to 1.
    /// </summary>
    public void resetArc()
    {
        curveScale = minCurveScale;
        curveBend = minCurveBend;

        setPlayerPosition = true;

        curveAngle = baseCurveAngle;

        reachedEndOfCurve = true;

        nextPointDist = 50;
        idealNPDist = 0;

        closestPoint = 0;
        lastPoint = 0;
        closestPointDist = 0;
    }

    /// <summary>
    /// Outside the end zone, the target is the point nearest cp plus a lookahead: 10 when inc is
    /// false, 5 when held and falling, 1 when held and rising. With nearest 12 that gives 22, 17 or
    /// 13 before clamping. The end zone begins past curveVertices−10; for a 40-point curve that is
    /// past 30, where the target snaps to 39.
    /// </summary>
    public Vector3 getNextFlyPos(Vector3 cp, bool inc, bool falling)
    {

        // Near the curve's end the target snaps to its last built point and the curve counts as
        // finished.
        if (closestPoint > (curveVertices - 10))
        {
            reachedEndOfCurve = true;
            closestPoint = curveVertices - 1;
        }
        else
        {
            closestPoint = getClosestPointFromPos(cp);
            if (!inc)
            {
                closestPoint += 10;
            }
            else
            {
                if (falling)
                {
                    closestPoint += 5;
                }
                else
                    closestPoint++;
            }
        }

        if (closestPoint < 1)
        {
            closestPoint = 1;
        }
               
        if (closestPoint > 10)
        {
            canIncreaseCurve = false;
        }

        if (closestPoint > curveVertices - 1)
        {
            closestPoint = curveVertices - 1;
        }
        return v3Dcurve[closestPoint];
    }

    /// <summary>
    /// Scans the built points linearly, and on a tie keeps the earlier index. The result is also
    /// written to closestPoint.
    /// </summary>
    int getClosestPointFromPos(Vector3 cp)
    {
       
        for (int i = 0; i < curveVertices; i++)
        {
            dist = Vector3.Distance(v3Dcurve[i], cp); 

            if (i == 0)
            {
                closestPointDist = dist;
                closestPoint = i;
            }

            if (dist < closestPointDist)
            {
                closestPoint = i;
                closestPointDist = dist;
            }
        }
        return closestPoint;
    }

    void setCurvePointColor()
    {
        curveColor.r += 0.05f;
        curveColor.g += 0.05f;
        curveColor.b += 0.05f;
    }

    /// <summary>
    /// Rotates the point's x and z about the pivot by −angle degrees and returns them as a Vector2:
    /// with the pivot at the origin, point (1,0,0) and angle 90 give (0,−1).
    /// </summary>
    Vector2 rotateCurvePoint(Vector3 pivotPoint, Vector3 pointToRotate, float angle)
    {

        float pivotX = pivotPoint.x;
        float pivotZ = pivotPoint.z;
        float pointX = pointToRotate.x;
        float pointZ = pointToRotate.z;
        pointX -= pivotX;
        pointZ -= pivotZ;

        angle = -angle * Mathf.Deg2Rad;
        return utils.newVector2(Mathf.Cos(angle) * pointX - Mathf.Sin(angle) * pointZ + pivotX, Mathf.Sin(angle) * pointX + Mathf.Cos(angle) * pointZ + pivotZ);
    }
}
