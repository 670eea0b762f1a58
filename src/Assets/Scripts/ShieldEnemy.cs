/*
 * A shield enemy with a base health of 20, which is scaled up by elapsed game time when it spawns.
 * Projectile hits lower its health. It reports its death or its arrival at the END trigger to
 * UIScript on the "Manager" object, and pressing Escape removes it without any report.
 */
using UnityEngine;

public class ShieldEnemy : MonoBehaviour
{
    public float Health = 20;
    public float DefaultHealth = 20;

    public UIScript Script;
    public SpawnManager SpawnScript;

    public void Start()
    {
        Script = GameObject.Find("Manager").GetComponent<UIScript>();
        SpawnScript = GameObject.Find("Manager").GetComponent<SpawnManager>();

        GetHealth();
    }

    /// <summary>
    /// Uses the same tiers as the other enemy types. At GameTime 150, health is 20 + 20 × 0.6 = 32;
    /// at 300 it is 20 + 20 × 4.8 = 116.
    /// </summary>
    public void GetHealth()
    {
        if (SpawnScript.GameTime >= 100 && SpawnScript.GameTime < 200)
        {
            Health = DefaultHealth + (DefaultHealth * (SpawnScript.GameTime * 0.004f));
        }
        else if (SpawnScript.GameTime >= 200 && SpawnScript.GameTime < 300)
        {
            Health = DefaultHealth + (DefaultHealth * (SpawnScript.GameTime * 0.008f));
        }
        else if (SpawnScript.GameTime >= 300)
        {
            Health = DefaultHealth + (DefaultHealth * (SpawnScript.GameTime * 0.016f));
        }
        else
        {
            Health = DefaultHealth;
        }
    }

    public void Update()
    {
        if (Health <= 0)
        {
            Destroy(transform.gameObject);
            Script.ShieldDeath();
        }

        // This exit path destroys the enemy without calling any UIScript method.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Destroy(transform.gameObject);
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Regular and heavy shots do half of what the health, speed and tank enemies lose to them;
        // EMP shots do the same 6.
        if (other.tag == "Projectile")
        {
            Health -= 0.5f;
        }
        if (other.tag == "HeavyProjectile")
        {
            Health -= 2;
        }
        if (other.tag == "EMPProjectile")
        {
            Health -= 6;
        }
        if (other.tag == "LaserProjectile")
        {
            Health -= 0.25f;
        }
        if (other.tag == "END")
        {
            Destroy(transform.gameObject);
            Script.ShieldHit();
        }
    }
}
