/*
 * Moves and resizes one goal. Callers set a target z offset and width through SetPos or ChangePos.
 * Each frame Update steps the transform toward that offset and eases the current width toward the
 * target. It then lays out the posts, crossbar, net texture and shadow for the new width through
 * SetSize.
 */
using System;
using UnityEngine;

public class GoalScript : MonoBehaviour
{
    public float size = 2;

    public Transform goalPostLeft;
    public Transform goalPostRight;
    public Transform goalPostCenter;

    public GoalShadow shadow;

    [HideInInspector]
    public bool moving;

    /// <summary>
    /// Target local position; SetPos changes only its z.
    /// </summary>
    [HideInInspector]
    public Vector3 position;

    private Transform myTransform;

    private Material fileMat;

    private float goalSize = 2;

    /// <summary>
    /// renderer.material gives this goal its own material instance, so the net tiling set later
    /// affects no other goal.
    /// </summary>
    void Start()
    {
        myTransform = transform;
        position = myTransform.localPosition;
        fileMat = GetChild.Object(gameObject, "direk_orta", "file").renderer.material;

        SetSize(goalSize);
    }

    /// <summary>
    /// With moving set the goal slides at one unit per second; otherwise Lerp covers a fixed share
    /// of the remaining gap each frame, easing out.
    /// </summary>
    void Update()
    {
        if (moving)
        {
            myTransform.localPosition = Vector3.MoveTowards(myTransform.localPosition, position, Time.deltaTime);
        }
        else
        {
            myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, position, Time.deltaTime * 3);
        }

        size = Mathf.Lerp(size, goalSize, Time.deltaTime * 2);
        SetSize(size);
    }

    public void ResetPos()
    {
        position = myTransform.localPosition;
        position.z = 0;
        myTransform.localPosition = position;

        size = 2;
        SetPos(0, 2);
    }

    /// <summary>
    /// Lower difficulty gives wider goals: at 0 the width lies in 1.3..2.5 and at 1 in 0.8..1.5;
    /// the offset is then drawn within ±(5.5 - width).
    /// </summary>
    public void ChangePos(bool move)
    {
        float diff = 1 - GameManager.ins.difficulty;

        goalSize = UnityEngine.Random.Range(0.8f + (diff / 2), 1.5f + diff);
        float max = 5.5f - goalSize;

        SetPos(UnityEngine.Random.Range(-max, max), goalSize, move);
    }

	public void SetPos(float pos, float size, bool move = false)
	{
		moving = move;
		goalSize = size;
		position = new Vector3(position.x, position.y, pos);
	}

    /// <summary>
    /// Posts sit at ±newSize and the crossbar scales to newSize*13.07-1, for example 25.14 at width
    /// 2; the net texture tiles newSize times across.
    /// </summary>
    private void SetSize(float newSize)
    {
        goalPostLeft.localPosition = new Vector3(goalPostLeft.localPosition.x, -newSize, goalPostLeft.localPosition.z);
        goalPostRight.localPosition = new Vector3(goalPostRight.localPosition.x, newSize, goalPostRight.localPosition.z);

        goalPostCenter.localScale = new Vector3(goalPostCenter.localScale.x, newSize * 13.07f - 1, goalPostCenter.localScale.z);

        fileMat.SetTextureScale("_MainTex", new Vector2(newSize, 1));

        shadow.ChangeSize(newSize);
    }
}
