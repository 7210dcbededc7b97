/*
 * Returns the shortest distance between two 3D segments. Each segment is written as start plus a
 * parameter times its direction, with the parameter in [0,1]. The method finds the parameters of
 * the closest points on the two infinite lines and clamps each one to its segment's ends. When a
 * parameter is clamped, it recomputes the other for that end, then measures the gap between the
 * two resulting points.
 */
using UnityEngine;

public class SegmentIntersection
{
	public static float SegmentSegmentDistance(Vector3 segment1Start, Vector3 segment1End, Vector3 segment2Start, Vector3 segment2End)
        {
			Vector3 u = segment1End - segment1Start;
			Vector3 v = segment2End - segment2Start;
			Vector3 w = segment1Start - segment2Start;
			
			float a = Vector3.Dot(u,u);         // always >= 0
			float b = Vector3.Dot(u,v);
			float c = Vector3.Dot(v,v);         // always >= 0
			float d = Vector3.Dot(u,w);
			float e = Vector3.Dot(v,w);
			
			float sc,sN,sD,tc,tN,tD;     // sc = sN / sD, tc = tN / tD
			sD = sN = tD = tN = a*c - b*b;
			
			// compute the line parameters of the two closest points
			float EPSILON = float.Epsilon;
			// a*c-b*b is a*c times the squared sine of the angle between the segments, so it is
			// measured against a*c: within a millionth of it (under about 0.06 degrees, or the
			// rounding of exactly parallel segments) the lines count as parallel. Example:
			// (0,0,0)-(1,0,0) against (0,1,0)-(1,1,0) gives a=b=c=1, d=e=0, sc=tc=0, and
			// dP=w=(0,-1,0), so the distance is 1.
			if (sD <= a*c*0.000001f) { // the lines are almost parallel
				sN = 0.0f;         // force using point P0 on segment S1
				sD = 1.0f;         // to prevent possible division by 0.0 later
				tN = e;
				tD = c;
			}
			else {                 // get the closest points on the infinite lines
				sN = (b*e - c*d);
				tN = (a*e - b*d);
				if (sN < 0.0) {        // sc < 0 => the s=0 edge is visible
					sN = 0.0f;
					tN = e;
					tD = c;
				}
				else if (sN > sD) {  // sc > 1  => the s=1 edge is visible
					sN = sD;
					tN = e + b;
					tD = c;
				}
			}
			
			// The clamp on t runs after s was chosen, so s is re-solved against the fixed end of
			// segment 2.
			if (tN < 0.0) {            // tc < 0 => the t=0 edge is visible
				tN = 0.0f;
				// recompute sc for this edge
				if (-d < 0.0)
					sN = 0.0f;
				else if (-d > a)
					sN = sD;
				else {
					sN = -d;
					sD = a;
				}
			}
			else if (tN > tD) {      // tc > 1  => the t=1 edge is visible
				tN = tD;
				// recompute sc for this edge
				if ((-d + b) < 0.0)
					sN = 0;
				else if ((-d + b) > a)
					sN = sD;
				else {
					sN = (-d + b);
					sD = a;
				}
			}
			// finally do the division to get sc and tc
			sc = (Mathf.Abs(sN) < EPSILON ? 0.0f : sN / sD);
			tc = (Mathf.Abs(tN) < EPSILON ? 0.0f : tN / tD);
			
			Vector3 dP = w + (sc * u) - (tc * v);  // =  S1(sc) - S2(tc)
			return dP.magnitude;
        }
}
