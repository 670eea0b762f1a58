/*
 * A once-per-second clock drives the whole wave schedule: it raises GameTime, shows it, and copies
 * it into StaticVariables. On each tick it decides, for each of the four enemy types, whether to
 * spawn one at StartPoint. Each type keeps the tick of its last spawn in an Old field and spawns
 * again when GameTime equals that tick plus the current interval. Fixed ticks reset the Old fields
 * to open each type or to change its pace. Enemies read GameTime when they start in order to scale
 * their health.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public Transform StartPoint;
    public TextMeshProUGUI Time;

    public int GameTime;
    public GameObject DefaultEnemy, ShieldEnemy, SpeedEnemy, TankEnemy;

    public int OldDefault, OldShield, OldSpeed, OldTank;

    void Start()
    {
        GameTime = 0;
        OldDefault = 0;
        OldShield = 0;
        OldSpeed = 0;
        OldTank = 0;

        // Starts the endless spawn loop; it stops only when this component or its object goes
        // away.
        StartCoroutine(Spawner());
    }

    public IEnumerator Spawner()
    {
        while (true)
        {
            // GameTime is raised before any check, so the first tick sees 1. The static copy lets
            // a later scene read the final value.
            GameTime++;
            Time.text = "Time: " + GameTime.ToString();
            StaticVariables.Time = GameTime;

            // These resets run before the spawn checks, so the default, speed and shield patterns
            // restart from 120 and next spawn at 122.
            if (GameTime == 120)
            {
                OldDefault = 120;
                OldShield = 120;
                OldSpeed = 120;
            }

            if (GameTime == 150)
            {
                // At 150 the tank pattern restarts from here, so tanks next spawn at 153, 156 and
                // so on.
                OldTank = 150;
            }

            //Default
            if (GameTime <= 30 && OldDefault + 2 == GameTime)
            {
                // Default enemies spawn at 2, 4, …, 30, then at 35, 40, …, 115, and from 122 every
                // two seconds. Tick 120 matches no branch.
                Instantiate(DefaultEnemy, StartPoint.position, transform.rotation);
                OldDefault = GameTime;
            }
            else if (GameTime > 30 && GameTime < 120 && OldDefault + 5 == GameTime)
            {
                Instantiate(DefaultEnemy, StartPoint.position, transform.rotation);
                OldDefault = GameTime;
            }else if(GameTime > 120 && OldDefault + 2 == GameTime)
            {
                Instantiate(DefaultEnemy, StartPoint.position, transform.rotation);
                OldDefault = GameTime;
            }

            //Speed
            if (GameTime == 30)
            {
                // Speed enemies start their pattern from 30, so they first spawn at 32 and then
                // every two seconds up to 60.
                OldSpeed = GameTime;
            }

            if (GameTime > 30 && GameTime <= 60 && OldSpeed + 2 == GameTime)
            {
                Instantiate(SpeedEnemy, StartPoint.position, transform.rotation);
                OldSpeed = GameTime;
            }
            else if (GameTime > 60 && GameTime < 120 && OldSpeed + 5 == GameTime)
            {
                // After 60 the interval becomes five seconds, giving spawns at 65, 70, …, 115.
                Instantiate(SpeedEnemy, StartPoint.position, transform.rotation);
                OldSpeed = GameTime;
            }
            else if(GameTime > 120 && OldSpeed + 2 == GameTime)
            {
                Instantiate(SpeedEnemy, StartPoint.position, transform.rotation);
                OldSpeed = GameTime;
            }

            //Shield
            if (GameTime == 60)
            {
                // Shields open at 60: every two seconds from 62 to 90, then at 95, 100, …, 115.
                OldShield = GameTime;
            }

            if (GameTime > 60 && GameTime <= 90 && OldShield + 2 == GameTime)
            {
                Instantiate(ShieldEnemy, StartPoint.position, transform.rotation);
                OldShield = GameTime;
            }
            else if (GameTime > 90 && GameTime < 120 && OldShield + 5 == GameTime)
            {
                Instantiate(ShieldEnemy, StartPoint.position, transform.rotation);
                OldShield = GameTime;
            }
            else if (GameTime > 120 && OldShield + 2 == GameTime)
            {
                Instantiate(ShieldEnemy, StartPoint.position, transform.rotation);
                OldShield = GameTime;
            }

            //Tank
            if (GameTime == 90)
            {
                // Tanks open at 90 and spawn at 95, 100, …, 145. The check at 150 fails because it
                // needs GameTime < 150, and the reset then takes over.
                OldTank = GameTime;
            }

            if (GameTime > 90 && GameTime < 150 && OldTank + 5 == GameTime)
            {
                Instantiate(TankEnemy, StartPoint.position, transform.rotation);
                OldTank = GameTime;
            }
            else if (GameTime > 150 && OldTank + 3 == GameTime)
            {
                Instantiate(TankEnemy, StartPoint.position, transform.rotation);
                OldTank = GameTime;
            }

            // The real-time wait ignores Time.timeScale, so one tick is always one real second.
            yield return new WaitForSecondsRealtime(1);
        }
    }
}
