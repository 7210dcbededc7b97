/*
 * Moves this object along a WaypointPath, tracking progress either as distance along the path or
 * as path time, with speed driven by a small state machine. FollowPath must run first (Start calls
 * it when a path is set and the follower is not already on one). It resolves the start and end
 * waypoints, converts them to start and end progress values, places and orients the transform, and
 * sets Accelerating and onPath. Each frame Update calls ForcedUpdate unless paused, still delayed
 * or externally controlled. ForcedUpdate adjusts speed and calls Move, which advances progress,
 * switches to Decelerating near the end, snaps to the end and goes Idle on arrival, then updates
 * position, forward vectors and rotation.
 */
using UnityEngine;

[AddComponentMenu("Pathing/Path Follower")]
public class PathFollower : MonoBehaviour
{
    //evaluation
    [HideInInspector]
    public Vector3 current2ndOffestPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 current2ndOffsetForward = Vector3.forward;
    [HideInInspector]
    public Vector3 last2ndOffsetPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 last2ndOffsetForward = Vector3.forward;
    /// <summary>
    /// Read by FollowPath and DistanceMove only; TimeMove never updates the second point.
    /// </summary>
    public bool use2ndOffsetPostion = false;
    /// <summary>
    /// Applied in the direction of travel and flipped again when reversing is set. Example: a value
    /// of 2 while moving forward with reversing on gives currentPathDistance - 2.
    /// </summary>
    public float distance2ndOffset = 0f;
    [HideInInspector]
    public Quaternion current2ndOffestRotation;
    public bool avoidObstacles = false;
    /// <summary>
    /// When true, Update does nothing, so the follower moves only if other code calls ForcedUpdate.
    /// </summary>
    public bool externallyControlled = false;
    public bool usePathRotation = false;
    /// <summary>
    /// Flips the facing derived from movement without changing the direction of travel, which
    /// movingForward controls.
    /// </summary>
    public bool reversing = false;
    public bool onPath = false;
    /// <summary>
    /// Compared against Time.time, so this counts seconds since the game started, not since this
    /// component was enabled.
    /// </summary>
    public float timeDelayBeforeStart = 0f;
    public WaypointPath path = null;
    public Transform startWP = null;
    public Transform endWP = null;
    public Transform endOffsetWP = null;
    /// <summary>
    /// FollowPath turns a negative count into int.MaxValue and refuses any positive count on a
    /// non-looping path. Each loop adds one full path length or path time to the end target.
    /// </summary>
    public int numberOfLoops = 0;
    public FollowerState followerState = FollowerState.Idle;
    public float currentSpeed = 0f;
    /// <summary>
    /// Chooses which progress value drives movement, so speed means distance per second here and
    /// path time per second otherwise.
    /// </summary>
    public bool travellingByDistance = true;
    public bool movingForward = true;
    public float accelerationRate = 1f;
    public float decelerationRate = 1f;
    public float maxSpeed = 1f;
    /// <summary>
    /// Floor for Decelerate so speed never reaches zero before the end; only the arrival check in
    /// the move methods sets speed to 0.
    /// </summary>
    float minSpeed = .1f;
    public bool drawAvoidanceSphere = false;
    public bool drawAvoidanceSphereCenter = false;
    public Color sphereColor = Color.white;
    public Color centerColor = Color.black;
    [HideInInspector]
    public Vector3 currentPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 currentForward = Vector3.forward;
    [HideInInspector]
    public Vector3 lastPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 lastForward = Vector3.forward;
    Vector3 finalCenter = Vector3.zero;
    /// <summary>
    /// The progress values below can exceed the path length or time, or go negative, when looping.
    /// They are wrapped with % only when the path is sampled.
    /// </summary>
    float currentPathTime;
    float startPathTime;
    float endPathTime;
    float current2ndOffsetPathDistance;
    float currentPathDistance;
    float startPathDistance;
    float endPathDistance;
    /// <summary>
    /// OnDrawGizmos draws the avoidance sphere only while this is nonzero.
    /// </summary>
    float finalRadius = 0;

    Transform xform;
    NetworkManager networkManager = null;

    //network
    bool networkManagerIsNotNull = true;
    bool isMaster = false;

    /// <summary>
    /// FollowPath sets Accelerating; Accelerate moves to Coasting at maxSpeed; the move methods
    /// move to Decelerating within stopping range and to Idle on arrival.
    /// </summary>
    public enum FollowerState
    {
        Accelerating,
        Decelerating,
        Coasting,
        Idle
    }

    /// <summary>
    /// Fraction of one path pass. With loops the time is wrapped into the current pass. Backward
    /// example: PathTime 10 and currentPathTime -3 gives -3 % 10 = -3 in C#, so (10 - 3) / 10 =
    /// 0.7.
    /// </summary>
    public float PathPercent
    {
        get
        {
            if (movingForward)
            {
                if (numberOfLoops > 0)
                    return (currentPathTime % path.PathTime) / path.PathTime;

                else
                    return currentPathTime / path.PathTime;
            }

            else
            {
                if (numberOfLoops > 0)
                {
                    // A time of exactly 0 takes the other branch and yields (PathTime + 0) /
                    // PathTime = 1.
                    if (currentPathTime > 0)
                        return currentPathTime % path.PathTime / path.PathTime;

                    else
                        return (path.PathTime + (currentPathTime % path.PathTime)) / path.PathTime;
                }

                else
                    return currentPathTime / path.PathTime;
            }
        }
        set
        {
            // Writes only the progress value for the active mode; the other value is left
            // unchanged.
            if (travellingByDistance) currentPathDistance = value * path.Length;
            else currentPathTime = value * path.PathTime;
        }
    }
    public float PathDistance
    {
        get
        {
            if (travellingByDistance)
                return currentPathDistance;
            else
                return (PathPercent * path.Length);
        }
    }
    /// <summary>
    /// Overrides the distance target computed by FollowPath, which only the distance-mode arrival
    /// and deceleration checks read.
    /// </summary>
    public float EndPathDistance
    {
        set { endPathDistance = value; }
    }
    public Transform XForm
    {
        get
        {
            if (xform == null) xform = transform;
            return xform;
        }
    }

    #region Collider Helpers
    /// <summary>
    /// Approximates a box, sphere or capsule collider as a world-space sphere around its centre.
    /// Any other collider type returns false with all outputs zeroed.
    /// </summary>
    bool GetDimensions(Collider col, out float radius, out Vector3 size, out Vector3 position, out Vector3 center, out Vector3 positionToCenter, out Vector3 centerToPosition)
    {
        Transform trans = col.transform;
        position = trans.position;
        BoxCollider boxCol = col as BoxCollider;
        if (boxCol)
        {
            size = boxCol.size / 2;
            // Half extents are transformed as a point and the position is subtracted, so rotation
            // and scale both apply. The radius is then the scaled half-diagonal.
            size = trans.TransformPoint(size) - position;
            radius = size.magnitude;
            center = trans.TransformPoint(boxCol.center);
            positionToCenter = center - position;
            centerToPosition = -positionToCenter;
            return true;
        }
        SphereCollider sphCol = col as SphereCollider;
        if (sphCol)
        {
            // A unit diagonal scaled by the radius has length equal to the radius, so the
            // transform's scale on every axis affects the result.
            size = Vector3.one.normalized * sphCol.radius;
            size = trans.TransformPoint(size) - position;
            radius = size.magnitude;
            center = trans.TransformPoint(sphCol.center);
            positionToCenter = center - position;
            centerToPosition = -positionToCenter;
            return true;
        }
        CapsuleCollider capCol = col as CapsuleCollider;
        if (capCol)
        {
            float temp, a;
            // A capsule uses the larger of its height and radius as the sphere extent.
            if (capCol.height > capCol.radius)
            {
                a = temp = capCol.height;
            }
            else
            {
                a = temp = capCol.radius;
            }
            a = temp;
            size = Vector3.one.normalized * a;
            size = trans.TransformPoint(size) - position;
            radius = size.magnitude;
            center = trans.TransformPoint(capCol.center);
            positionToCenter = center - position;
            centerToPosition = -positionToCenter;
            return true;
        }
        size = Vector3.zero;
        radius = 0f;
        center = Vector3.zero;
        positionToCenter = Vector3.zero;
        centerToPosition = Vector3.zero;
        return false;
    }
    /// <summary>
    /// Overlap depth of two spheres; it is positive when they overlap. Example: radii 1 and 2 with
    /// centres 2.5 apart give 0.5.
    /// </summary>
    float GetPenetration(float radius1, Vector3 center1, float radius2, Vector3 center2)
    {
        float dist = (center1 - center2).magnitude;
        return (radius1 + radius2 - dist);
    }
    bool GetIntersection(float radius1, Vector3 center1, float radius2, Vector3 center2)
    {
        float dist = (center1 - center2).magnitude;
        // Strict comparison, so spheres that exactly touch do not count as intersecting.
        return (radius1 + radius2 > dist);
    }

    /// <summary>
    /// Builds a sphere spanning the far side of each input along the line between their centres.
    /// Example: centre (0,0,0) radius 1 and centre (4,0,0) radius 1 give endpoints -1 and 5, so
    /// radius 3 at (2,0,0).
    /// </summary>
    void Expand(float radius1, Vector3 center1, float radius2, Vector3 center2, out float radius, out Vector3 center)
    {
        Vector3 difference = center2 - center1;
        Vector3 startPos = center1 + radius1 * ((-difference).normalized);
        Vector3 endPos = center2 + radius2 * (difference.normalized);
        Vector3 diff = endPos - startPos;
        radius = diff.magnitude / 2;
        center = (startPos + endPos) / 2;
    }

    float GetAngle(Vector3 pointFrom, Vector3 pointTo)
    {
        Vector3 vNormal = pointTo - pointFrom;
        // Angle in radians in the XZ plane, measured from +X toward +Z, in the range -π to π.
        float x = Mathf.Atan2(vNormal.z, vNormal.x);

        return x;
    }
    #endregion

    #region Path Helpers
    public float GetMaxDistanceToSlowDown()
    {
        // Stopping distance v²/(2a) at full speed. Example: maxSpeed 4 and rate 2 give 16 / 2 *
        // 0.5 = 4.
        return (maxSpeed * maxSpeed) / decelerationRate * .5f;
    }
    public float GetDistanceToSlowDown()
    {
        // The same v²/(2a) formula at the current speed: speed times time-to-stop, halved.
        // Example: speed 2 and rate 1 give 2 * 2 * 0.5 = 2.
        return currentSpeed * GetTimeToSlowDown() * .5f;
    }
    public float GetTimeToSlowDown()
    {
        return currentSpeed / decelerationRate;
    }
    /// <summary>
    /// Predicts where the follower would stop if it began decelerating now, ignoring the minSpeed
    /// floor and the end target.
    /// </summary>
    public Vector3 GetStoppedPosition()
    {
        if (travellingByDistance)
        {
            return GetDistanceStoppedPosition();
        }
        else
        {
            return GetTimeStoppedPosition();
        }
    }
    Vector3 GetDistanceStoppedPosition()
    {
        float deceleration = GetDistanceToSlowDown();
        float reverser = movingForward ? 1 : -1;
        float stopPosition = currentPathDistance + (deceleration * reverser);
        if (movingForward)
        {
            return path.GetPositionAtDistance(stopPosition % path.Length);
        }
        return path.GetPositionAtDistance(stopPosition > 0 ? stopPosition % path.Length : (path.Length + (stopPosition % path.Length)));
    }
    Vector3 GetTimeStoppedPosition()
    {
        float deceleration = GetTimeToSlowDown();
        float reverser = movingForward ? 1 : -1;
        // Adds the time-to-stop value directly to the current path time.
        float stopTime = currentPathTime + (deceleration * reverser);
        if (movingForward)
        {
            return path.GetPositionAtPoint((stopTime % path.PathTime) / path.PathTime, true);
        }

        return path.GetPositionAtPoint((stopTime > 0) ? stopTime % path.PathTime / path.PathTime : (path.PathTime + (stopTime % path.PathTime)) / path.PathTime, true);
    }
    /// <summary>
    /// t is an offset in distance units or path-time units, depending on the mode, applied in the
    /// direction of travel.
    /// </summary>
    public Vector3 GetAheadPosition(float t)
    {
        if (travellingByDistance)
        {
            return GetDistanceAheadPosition(t);
        }
        else
        {
            return GetTimeAheadPosition(t);
        }
    }
    Vector3 GetDistanceAheadPosition(float t)
    {
        float reverser = movingForward ? 1 : -1;
        float pathDistance = currentPathDistance + (t * reverser);

        if (path.loop == false)
        {
            // Clamping just below the full length keeps the % below from wrapping the end of a
            // non-looping path back to its start.
            pathDistance = Mathf.Clamp(pathDistance, 0, (path.Length * .9999999f));
        }

        // A value of exactly 0 takes the else branch and passes Length, not 0.
        return path.GetPositionAtDistance((pathDistance > 0) ? pathDistance % path.Length : (path.Length + (pathDistance % path.Length)));
    }
    Vector3 GetTimeAheadPosition(float t)
    {
        float reverser = movingForward ? 1 : -1;
        float pathTime = currentPathTime + (t * reverser);

        if (path.loop == false)
        {
            pathTime = Mathf.Clamp(pathTime, 0, path.PathTime * .9999999f);
        }

        return path.GetPositionAtPoint((pathTime > 0) ? (pathTime % path.PathTime / path.PathTime) : ((path.PathTime + (pathTime % path.PathTime)) / path.PathTime), true);
    }
    public bool OnPath
    {
        get { return onPath; }
    }
    #endregion
    void Start()
    {
        if (path == null) { return; }
        // Following starts here only if FollowPath has not already put the follower on a path.
        currentSpeed = 0f;
        if (!OnPath) { FollowPath(); }
    }
    void Accelerate()
    {
        // Speed rises linearly with frame time; reaching maxSpeed caps it and switches to
        // Coasting.
        float acceleration = currentSpeed + (accelerationRate * Time.deltaTime);
        if (acceleration >= maxSpeed)
        {
            acceleration = maxSpeed;
            followerState = FollowerState.Coasting;
        }

        currentSpeed = acceleration;
    }
    void TimeAccelerate()
    {

    }
    void Decelerate()
    {
        // State stays Decelerating here; the arrival check in the move methods ends the run.
        float deceleration = currentSpeed - (decelerationRate * Time.deltaTime);
        if (deceleration <= minSpeed)
        {
            // so we dont slow to a halt. this is just a way to make sure our final deceleration step happens.
            deceleration = minSpeed;
        }
        currentSpeed = deceleration;
    }

    void Move()
    {
        // if the game is paused then skip this code
        if (Time.timeScale == 0) return;

        if (travellingByDistance)
        {
            DistanceMove();
        }
        else
        {
            TimeMove();
        }
    }

    void Avoid()
    {
    }

    #region Path Logic
    /// <summary>
    /// Sets progress to the end values and goes Idle without moving the transform. Because onPath
    /// becomes false, Update will not move it either.
    /// </summary>
    public void StopPath()
    {
        currentPathDistance = endPathDistance;
        currentPathTime = endPathTime;
        currentSpeed = 0f;
        followerState = FollowerState.Idle;
        onPath = false;
    }

    void DistanceMove()
    {
        float reverser = movingForward ? 1 : -1;
        currentPathDistance += (currentSpeed * Time.deltaTime) * reverser;
        // Keeps path time proportional to distance, so path rotation and time-based sampling stay
        // in step in distance mode.
        currentPathTime = currentPathDistance / path.Length * path.PathTime;
        float deceleration = GetDistanceToSlowDown();
        // The arrival check runs before the deceleration check, so overshooting in one frame snaps
        // straight to the end and stops.
        if (((movingForward && currentPathDistance >= endPathDistance) || (movingForward == false && currentPathDistance <= endPathDistance)))
        {
            currentPathDistance = endPathDistance;
            currentPathTime = endPathTime;
            currentSpeed = 0f;
            followerState = FollowerState.Idle;
            onPath = false;
        }
        else if (followerState == FollowerState.Accelerating || followerState == FollowerState.Coasting)
        {
            // Deceleration starts once the remaining distance is no more than the stopping
            // distance. Example: end 100, speed 5, rate 1 gives a stopping distance of 12.5, so
            // braking starts at 87.5.
            if ((movingForward && currentPathDistance >= (endPathDistance - deceleration)))
            {
                followerState = FollowerState.Decelerating;
            }
            else if (movingForward == false && currentPathDistance <= (endPathDistance + deceleration))
            {
                followerState = FollowerState.Decelerating;
            }
        }

        // Saved so lastPosition can be restored if this frame barely moves.
        Vector3 last = lastPosition;
        lastPosition = currentPosition;
        currentPosition = path.GetPositionAtDistance(currentPathDistance);

        XForm.position = currentPosition;

        lastForward = currentForward;
        currentForward = currentPosition - lastPosition;

        // When the follower barely moves, the previous forward is kept and lastPosition restored.
        // The next delta then spans a real movement, and LookRotation never gets a near-zero
        // vector.
        if (currentForward.magnitude < .0001f)
        {
            currentForward = lastForward;
            lastPosition = last;
        }
        else if (reversing == true)
        {
            currentForward *= -1;
        }

        if (usePathRotation == true)
        {
            // im gunna create this same exact if statement again for the slerp line below for coder ease. if you ever change something make sure to do it for both
            if (movingForward == true)
            {
                // Forward travel sets the path rotation directly, while backward travel below
                // blends toward it.
                XForm.rotation = path.GetRotationAtPoint((currentPathTime % path.PathTime) / path.PathTime);
            }
            else
            {
                XForm.rotation = Quaternion.Slerp(XForm.rotation, path.GetRotationAtPoint((currentPathTime > 0) ? (currentPathTime % path.PathTime) / path.PathTime : (path.PathTime + (currentPathTime % path.PathTime)) / path.PathTime), Time.deltaTime * 1f);
            }
        }

        else
        {
            // Faces the movement direction, blending by five times the frame time.
            XForm.rotation = Quaternion.Slerp(XForm.rotation, Quaternion.LookRotation(currentForward.normalized), Time.deltaTime * 5f);
        }

        if (use2ndOffsetPostion == true)
        {
            // Same signed offset rule as in FollowPath, so the second point stays on the same side
            // of the follower.
            current2ndOffsetPathDistance = currentPathDistance + (distance2ndOffset * (movingForward == true ? 1 : -1) * (reversing == true ? -1 : 1));
            Vector3 last2ndOffset = last2ndOffsetPosition;
            last2ndOffsetPosition = current2ndOffestPosition;
            current2ndOffestPosition = path.GetPositionAtDistance(current2ndOffsetPathDistance);

            last2ndOffsetForward = current2ndOffsetForward;
            current2ndOffsetForward = current2ndOffestPosition - last2ndOffsetPosition;
            // A squared length under 0.0001 means the point moved less than 0.01, so the previous
            // forward and last position are kept.
            if (current2ndOffsetForward.sqrMagnitude < .0001f)
            {
                last2ndOffsetPosition = last2ndOffset;
                current2ndOffsetForward = last2ndOffsetForward;
            }
            else if (reversing == true)
            {
                current2ndOffsetForward *= -1;
            }
        }
    }

    void TimeMove()
    {
        float reverser = movingForward ? 1 : -1;
        currentPathTime += (currentSpeed * Time.deltaTime) * reverser;
        // Here the time-to-stop value is compared against the remaining path time.
        float deceleration = GetTimeToSlowDown();
        if ((movingForward && currentPathTime >= endPathTime) || (movingForward == false && currentPathTime <= endPathTime))
        {
            currentPathTime = endPathTime;
            currentSpeed = 0f;
            onPath = false;
            followerState = FollowerState.Idle;
        }
        else if (followerState == FollowerState.Accelerating || followerState == FollowerState.Coasting)
        {
            if ((movingForward && currentPathTime >= (endPathTime - deceleration)))
            {
                followerState = FollowerState.Decelerating;
            }
            else if (movingForward == false && currentPathTime <= (endPathTime + deceleration))
            {
                followerState = FollowerState.Decelerating;
            }
        }


        lastPosition = currentPosition;
        if (movingForward == true)
        {
            // Path time is wrapped only when looping. Otherwise it stays between the start and end
            // targets, which lie within one pass.
            if (numberOfLoops > 0)
            {
                currentPosition = path.GetPositionAtPoint((currentPathTime % path.PathTime) / path.PathTime, true);
            }
            else
            {
                currentPosition = path.GetPositionAtPoint((currentPathTime) / path.PathTime, true);
            }
        }
        else
        {
            if (numberOfLoops > 0)
            {
                currentPosition = path.GetPositionAtPoint((currentPathTime > 0) ? (currentPathTime % path.PathTime) / path.PathTime : (path.PathTime + (currentPathTime % path.PathTime)) / path.PathTime, true);
            }
            else
            {
                currentPosition = path.GetPositionAtPoint((currentPathTime) / path.PathTime, true);
            }
        }
        XForm.position = currentPosition;

        lastForward = currentForward;
        currentForward = currentPosition - lastPosition;
        // Keeps the previous forward when barely moving, but lastPosition is not restored, unlike
        // in DistanceMove.
        if (currentForward.magnitude < .0001f)
        {
            currentForward = lastForward;
        }

        if (usePathRotation == true)
        {
            // im gunna create this same exact if statement again for the slerp line below for coder ease. if you ever change something make sure to do it for both
            if (movingForward == true)
            {
                XForm.rotation = Quaternion.Slerp(XForm.rotation, path.GetRotationAtPoint((currentPathTime % path.PathTime) / path.PathTime), Time.deltaTime * 1f);
            }
            else
            {
                XForm.rotation = Quaternion.Slerp(XForm.rotation, path.GetRotationAtPoint((currentPathTime > 0) ? (currentPathTime % path.PathTime) / path.PathTime : (path.PathTime + (currentPathTime % path.PathTime)) / path.PathTime), Time.deltaTime * 1f);
            }
        }
        else
        {
            // Reversing is applied here at rotation time rather than stored into currentForward as
            // DistanceMove does.
            XForm.rotation = Quaternion.Slerp(XForm.rotation, Quaternion.LookRotation((reversing == true ? -1 : 1) * currentForward.normalized), Time.deltaTime * 1f);
        }
    }

    /// <summary>
    /// Entry point for external drivers. It does nothing while Idle, so after arrival nothing moves
    /// until FollowPath runs again.
    /// </summary>
    public void ForcedUpdate()
    {
        switch (followerState)
        {
            case FollowerState.Accelerating:
                Accelerate();
                Move();
                break;
            case FollowerState.Decelerating:
                Decelerate();
                Move();
                break;
            case FollowerState.Coasting:
                Move();
                break;
            case FollowerState.Idle:
            default:
                return;
        }
    }

    void Update()
    {
        // Skips the frame while SceneSetup reports a pause, with no path, before the start delay
        // has passed, or when externally controlled.
        if (SceneSetup.Paused || path == null || Time.time < timeDelayBeforeStart || externallyControlled) { return; }

        if (onPath)
        {
            ForcedUpdate();
        }
    }

    void OnDrawGizmos()
    {
        // The avoidance sphere and its centre are drawn only when their toggles are on and
        // finalRadius is nonzero.
        if (finalRadius != 0)
        {
            if (drawAvoidanceSphereCenter == true)
            {
                Gizmos.color = centerColor;
                Gizmos.DrawSphere(finalCenter, .1f);
            }

            if (drawAvoidanceSphere == true)
            {
                Gizmos.color = sphereColor;
                Gizmos.DrawSphere(finalCenter, finalRadius);
            }
        }

        // Marks the second offset point in red when it is enabled.
        if (use2ndOffsetPostion == true)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(current2ndOffestPosition, .25f);
        }
    }

    public void FollowPath()
    {
        // Reuses the inspector's path and waypoints. A null path makes the main overload return
        // without changes.
        FollowPath(path, startWP, endWP);
    }

    public void FollowPath(WaypointPath pathToFollow)
    {
        FollowPath(pathToFollow, null, null);
    }
    /// <summary>
    /// The flag says whether the waypoint is the start (true) or the end (false); the other end
    /// uses its default.
    /// </summary>
    public void FollowPath(WaypointPath pathToFollow, Transform waypoint, bool start)
    {
        if (start == true) FollowPath(pathToFollow, waypoint, null);
        else FollowPath(pathToFollow, null, waypoint);
    }

    public void FollowPath(WaypointPath pathToFollow, Transform startWaypoint, Transform endWaypoint)
    {
        // A null path leaves every field as it was and returns early.
        if (pathToFollow != null) { path = pathToFollow; }
        else { return; }

        // Negative counts mean loop endlessly; int.MaxValue is used as the count.
        if (numberOfLoops < 0)
        {
            numberOfLoops = int.MaxValue;
        }

        // Looping more than once is allowed only on a looping path; otherwise this logs and
        // returns without starting.
        if (numberOfLoops > 0 && path.Loop == false)
        {
            Debug.Log("Your path doesn't loop but loopcount is more than 0");
            return;
        }

        int startIndex = 0;
        int endIndex = 0;

        // Without an explicit start, the follower starts at the first waypoint when moving forward
        // and at the last when moving backward. The end defaults to the opposite one.
        if (startWaypoint == null)
        {
            if (movingForward == true)
            {
                startWP = path.FirstWaypoint;
            }
            else
            {
                startWP = path.LastWaypoint;
            }
            startIndex = path.GetWaypointIndex(startWP);
        }
        else
        {
            if (path.ContainsWaypoint(startWaypoint) == false)
            {
                Debug.Log("The path your following doesn't contain your designated start waypoint");
                return;
            }
            else
            {
                startWP = startWaypoint;
                startIndex = path.GetWaypointIndex(startWP);
            }
        }

        if (endWaypoint == null)
        {
            if (movingForward == true)
            {
                endWP = path.LastWaypoint;
            }
            else
            {
                endWP = path.FirstWaypoint;
            }
            endIndex = path.GetWaypointIndex(endWP);
        }
        else
        {
            if (path.ContainsWaypoint(endWaypoint) == false)
            {
                Debug.Log("The path your following doesn't contain your designated end waypoint");
                return;
            }
            else
            {
                endWP = endWaypoint;
                endIndex = path.GetWaypointIndex(endWP);
            }
        }

        // GetWaypointTimePosition is treated as a fraction and scaled by PathTime. Starting
        // backward at the first waypoint of a looping path uses the full PathTime, so decreasing
        // time heads toward the last waypoint.
        startPathTime = ((startWP == path.FirstWaypoint && movingForward == false && path.loop == true) ? path.PathTime : path.GetWaypointTimePosition(startIndex) * path.PathTime);
        // Whole loops add a signed PathTime, and ending forward at the first waypoint of a looping
        // path counts as a full pass. Example: PathTime 10, two forward loops, end waypoint at 0.5
        // gives 20 + 5 = 25.
        endPathTime = numberOfLoops * (movingForward == true ? path.PathTime : -path.PathTime) + ((endWP == path.FirstWaypoint && movingForward == true && path.loop == true) ? path.PathTime : path.GetWaypointTimePosition(endIndex) * path.PathTime);

        // The same rules as for time, applied to distance, with GetWaypointDistance already in
        // distance units.
        startPathDistance = ((startWP == path.FirstWaypoint && movingForward == false && path.loop == true) ? path.Length : path.GetWaypointDistance(startIndex));
        endPathDistance = numberOfLoops * path.Length * (movingForward == true ? 1 : -1) + ((endWP == path.FirstWaypoint && movingForward == true && path.loop == true) ? path.Length : path.GetWaypointDistance(endIndex));

        currentPathDistance = startPathDistance;
        currentPathTime = startPathTime;
        if (travellingByDistance == true)
        {
            if (use2ndOffsetPostion == true)
            {
                current2ndOffsetPathDistance = currentPathDistance + (distance2ndOffset * (movingForward == true ? 1 : -1) * (reversing == true ? -1 : 1));
                // A point 0.1 further along gives the initial forward direction of the second
                // point.
                float ot2ndOffset = currentPathDistance + ((distance2ndOffset + .1f) * (movingForward == true ? 1 : -1) * (reversing == true ? -1 : 1));
                current2ndOffestPosition = path.GetPositionAtDistance(current2ndOffsetPathDistance);
                Vector3 pos2ndPos = path.GetPositionAtDistance(ot2ndOffset);
                current2ndOffsetForward = (pos2ndPos - current2ndOffestPosition).normalized;
            }

            currentPosition = path.GetPositionAtDistance(currentPathDistance);

            // A point 0.1 ahead in the direction of travel gives the initial forward, negated when
            // reversing.
            float ot = currentPathDistance + (movingForward == true ? .1f : -.1f);
            Vector3 posAhead = path.GetPositionAtDistance(ot);
            currentForward = (posAhead - currentPosition).normalized * (reversing == true ? -1 : 1);
        }
        else
        {
            // Time mode samples the start position without wrapping and does not recompute
            // currentForward.
            currentPosition = path.GetPositionAtPoint((currentPathTime) / path.PathTime);
        }
        XForm.position = currentPosition;

        if (usePathRotation == true)
        {
            // im gunna create this same exact if statement again for the slerp line below for coder ease. if you ever change something make sure to do it for both
            if (movingForward == true)
            {
                XForm.rotation = Quaternion.Slerp(XForm.rotation, path.GetRotationAtPoint((currentPathTime % path.PathTime) / path.PathTime), Time.deltaTime * 1f);
            }
            else
            {
                XForm.rotation = Quaternion.Slerp(XForm.rotation, path.GetRotationAtPoint((currentPathTime > 0) ? (currentPathTime % path.PathTime) / path.PathTime : (path.PathTime + (currentPathTime % path.PathTime)) / path.PathTime), Time.deltaTime * 1f);
            }
        }

        else
        {
            XForm.rotation = Quaternion.LookRotation(currentForward.normalized);
        }

        // Speed is still 0 here; Update or an external ForcedUpdate call then accelerates from
        // rest.
        followerState = FollowerState.Accelerating;
        onPath = true;
    }
    #endregion
}
