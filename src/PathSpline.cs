/*
 * Evaluates a Catmull-Rom spline through a copied point array and moves Transforms along it.
 * Interp maps a global t in [0,1] to a section and a local u. CalculateLength estimates the arc
 * length once, at construction. Place then advances the persistent duration by speed over that
 * length each frame. Interp and Velocity both write currPt, which PlaceLocal reads.
 */
using UnityEngine;
using System;


public class PathSpline  {
    public Vector3[] pts;
    public float      duration;

    private int        numSections;
    private int currPt;
    private float totalLength;


    public PathSpline(params Vector3[] pts) {

        this.pts   = new Vector3[pts.Length];

        Array.Copy(pts, this.pts, pts.Length);

        // Each section uses four consecutive points, so at least 4 are needed; the curve runs from
        // pts[1] to pts[pts.Length-2].
        numSections  = pts.Length - 3;
        CalculateLength();

    }
    void CalculateLength(){
        // Sums 29 chords sampled at steps of 1/30, covering t from 0 to 29/30.
        for(float i = 1f; i < 30f; i++){
            totalLength += Vector3.Distance(Interp(i/30f), Interp((i-1)/30f)) ;
        }
    }
    Vector3 Interp(float t) {
        // With 5 points (2 sections), t=0.75 gives currPt 1 and u 0.5; t=1 is clamped to currPt 1
        // with u 1, returning pts[3].
        currPt = Mathf.Min(Mathf.FloorToInt(t * numSections),  numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        return .5f * (
            (-a + 3f * b - 3f * c + d) * (u * u * u)
            + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (-a + c) * u
            + 2f * b
        );
    }
    Vector3 Point(float ratio){

        return Interp(ratio > 1f ? 1f : ratio);
    }
    public bool Place (Transform position, float speed) {
        return Place (position, speed, Vector3.up);
    }
    public bool Place (Transform position, float speed, Vector3 worldUp) {
        // Dividing by totalLength makes speed roughly world units per second; progress persists in
        // duration across calls and is not reset here.
        duration += speed * (1f/totalLength) * Time.deltaTime;
        float p = duration;
        position.position = Point(p);
        if(p <= 1f){
            Quaternion rot = Quaternion.LookRotation (Point(p + 0.01f) - position.position);
            // The blend factor grows with p, so turning is slow near the start of the path.
            position.rotation=  Quaternion.Lerp(position.rotation, rot, Time.deltaTime * (p * 10f));
        }else {
            position.LookAt (Point(1f), worldUp);
            return false;
        }
        return true;
    }
    public void PlaceLocal (Transform position, Transform rotation, float speed) {
        PlaceLocal (position, rotation, speed, Vector3.up);
    }

    public void PlaceLocal (Transform position, Transform rotation, float speed, Vector3 worldUp) {
        // Uses the currPt left by the most recent Interp or Velocity call.
        float p = speed / Vector3.Distance (position.position,  pts [currPt + 2]);
        position.localPosition = Point (p);
        if(p <= 1f){
            rotation.LookAt (rotation.parent.TransformPoint(Point(p + 0.001f)), worldUp); 
        }
    }

    public Vector3 Velocity(float t) {
        currPt = Mathf.Min(Mathf.FloorToInt(t * numSections),  numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        // This is the derivative of Interp with respect to the local u; per unit of t it is
        // numSections times larger.
        return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u)
            + (2f * a - 5f * b + 4f * c - d) * u
            + .5f * c - .5f * a;
    }
}
