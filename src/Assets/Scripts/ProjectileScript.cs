/*
 * Moves the object along its local up axis at SpeedMultiplier units per second, and destroys it
 * once no camera renders it.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    public float SpeedMultiplier = 1;

    void Start()
    {
        
    }
    void Update()
    {
        transform.position += transform.up * Time.deltaTime * SpeedMultiplier;
    }

    private void OnBecameInvisible()
    {
        Destroy(transform.gameObject);
    }
}
