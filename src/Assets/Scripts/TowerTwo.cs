/*
 * A heavy tower. It follows the mouse until a left click places it and charges HeavyCost, and
 * Escape cancels placement. Once placed, it turns toward the nearest enemy in its trigger. A
 * coroutine started in Start fires a projectile every two seconds while a target exists, and
 * switches between the firing and idle animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TowerTwo : MonoBehaviour
{
    public bool isPlaced;
    public float range = 1f;
    public float rotSpeed = 100f;
    public List<Transform> targets = new List<Transform>();
    public int pls_work = 100000000;
    public GameObject projectile;
    public UIScript MoneyManager;
    public Animator animator;

    public Transform Target
    {
        // Every read of Target reruns FindTarget, so each read rescans the list.
        get { return FindTarget(); }
    }

    void Start()
    {
        MoneyManager = GameObject.Find("Manager").GetComponent<UIScript>();
        isPlaced = false;
        StartCoroutine(Shoot());
    }

    void Update()
    {
        if (isPlaced == false)
        {
            //have tower follow cursor
            Vector3 mousePos = Input.mousePosition;
            // The z value is forced to 0 on the next line so the tower stays on the 2D plane.
            mousePos = Camera.main.ScreenToWorldPoint(mousePos);
            Vector3 objectPos = new Vector3(mousePos.x, mousePos.y, 0);
            transform.position = objectPos;


            if (Input.GetMouseButtonDown(0))
            {
                // The cost is taken only at the moment of placement, after which placement input
                // is no longer read.
                MoneyManager.Money -= MoneyManager.HeavyCost;
                MoneyManager.UpdateMoney();

                isPlaced = true;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Destroy(transform.gameObject);
            }
        }

        if (isPlaced == true)
        {
            if (Target)
            {
                //Logic for rotating the sprite
                Vector3 dir = Target.position - transform.position;
                // Subtracting 90 aligns the local up axis, along which projectiles fly, with the
                // direction to the target.
                float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
                Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
                // Slerp clamps t to 1, so at frame times of 0.02 s or more the tower snaps
                // straight to the target angle.
                transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 50);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            // Only colliders tagged "Enemy" become candidates; exit removes any tracked transform.
            targets.Add(other.transform);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (targets.Contains(other.transform))
        {
            targets.Remove(other.transform);
        }
    }

    /// <summary>
    /// Unity's == treats destroyed objects as null, so the RemoveAll pass drops enemies that were
    /// destroyed while still tracked.
    /// </summary>
    private Transform FindTarget()
    {
        //if no targets return no target found
        if (targets.Count <= 0)
        {
            return null;
        }

        // clean up lists
        targets.RemoveAll(item => item == null);

        //if no targets return no target found
        if (targets.Count <= 0)
        {
            return null;
        }

        //find target with highest score
        Transform pick = null;
        float highestScore = -999999;

        foreach (Transform target in targets)
        {
            float score = ScoreTarget(target);
            // The strict comparison keeps the earlier entry when two scores are equal.
            if (score > highestScore)
            {
                pick = target;
                highestScore = score;
            }
        }
        return pick;
    }

    //calculate score for targets
    private float ScoreTarget(Transform target)
    {
        float score = 100;

        // The score is 100 minus the squared distance; targets 1 and 2 units away score 99 and 96,
        // so the nearer one wins.
        float dist = (target.position - transform.position).sqrMagnitude;

        score -= dist;

        return score;
    }


    public IEnumerator Shoot()
    {
        while (true)
        {
            if (isPlaced == true)
            {
                if (Target)
                {
                    // Projectiles take the tower's rotation, and ProjectileScript moves them along
                    // up, so they fly where the tower faces.
                    Instantiate(projectile, transform.position, transform.rotation);

                    // The firing animation starts only if it is not already playing, so repeated
                    // shots do not restart it.
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("HeavyTowerAnimation"))
                    {
                        animator.Play("HeavyTowerAnimation");
                    }
                }
                else
                {
                    animator.Play("HeavyTowerAnimationIdle");
                }
            }

            // The coroutine starts in Start but does nothing until the tower is placed.
            yield return new WaitForSecondsRealtime(2);
        }
    }
}
