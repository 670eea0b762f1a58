/*
 * Shows the survived seconds that SpawnManager stored in StaticVariables.Time.
 */
using UnityEngine;
using TMPro;

public class ShowTime : MonoBehaviour
{
    public TextMeshProUGUI Time;

    public void Start()
    {
        Time.text = "Time Survived: " + StaticVariables.Time.ToString() + " Seconds";
    }
}
