/*
 * Moves this object along the children of the scene object named "Path", in hierarchy order, and
 * turns it to face the waypoint it is heading for. Start fills points once. Each Update then steps
 * toward the current waypoint, and on arrival CurrentPoint advances, unless that waypoint is named
 * "End".
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowPath : MonoBehaviour
{
    private Transform Path;
    public float MoveSpeed;

    private int CurrentPoint = 0;
    public GameObject CurrentPositionHolder;
    public List<GameObject> points;



    void Start()
    {
        Path = GameObject.Find("Path").transform;
        // Children are appended after any entries already in points, so entries set in the
        // inspector come first.
        foreach (Transform t in Path)
        {
            points.Add(t.gameObject);
        }

        CheckPoint();
    }

    void CheckPoint()
    {
        CurrentPositionHolder = points[CurrentPoint];
    }


    void Update()
    {
        if(transform.position != CurrentPositionHolder.transform.position)
        {
            transform.position = Vector3.MoveTowards(transform.position, CurrentPositionHolder.transform.position, MoveSpeed * Time.deltaTime);

            Vector3 vectorToTarget = CurrentPositionHolder.transform.position - transform.position;
            // Atan2 measures from the +x axis, and subtracting 90 makes the sprite's local up axis
            // point at the waypoint; a target straight to the right gives 0 − 90 = −90 degrees.
            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 50);
        }else
        {
            // MoveTowards never overshoots, so the position ends exactly on the waypoint and this
            // branch is reached.
            if (CurrentPositionHolder.name != "End")
            {
                CurrentPoint++;
                CheckPoint();
            }
        }

    }
}
