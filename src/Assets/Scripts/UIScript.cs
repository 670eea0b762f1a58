/*
 * Keeps the player's money and lives and shows each in its text, at start and after every change.
 * Kill methods add a fixed reward per enemy kind and hit methods take lives; at zero or below, the
 * game-over scene is requested. Buying copies a tower prefab only while the money covers its
 * price, and takes none of it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIScript : MonoBehaviour
{
    public int Money = 100;
    public int Lives = 10;
    public int DefaultCost = 50, HeavyCost = 100, EMPCost = 150, LaserCost = 200;

    public TextMeshProUGUI MoneyText, LivesText;
    public GameObject DefaultTower, HeavyTower, EMPTower, LaserTower;

    void Start()
    {
        UpdateMoney();
        UpdateLives();
    }

    public void UpdateMoney()
    {
        MoneyText.text = "Money: " + Money.ToString();
    }

    void UpdateLives()
    {
        LivesText.text = "Lives: " + Lives.ToString();
    }

    //shop buttons: the tower pays when it is placed
    public void BuyDefault()
    {
        Buy(DefaultTower, DefaultCost);
    }

    public void BuyHeavy()
    {
        Buy(HeavyTower, HeavyCost);
    }

    public void BuyEMP()
    {
        Buy(EMPTower, EMPCost);
    }

    public void BuyLaser()
    {
        Buy(LaserTower, LaserCost);
    }

    void Buy(GameObject tower, int cost)
    {
        // Checks the price only: the copy appears at this object's position and rotation, with
        // Money unchanged.
        if (Money >= cost)
        {
            Instantiate(tower, transform.position, transform.rotation);
        }
    }

    public void HealthDeath()
    {
        Money += 5;
        UpdateMoney();
    }

    public void SpeedDeath()
    {
        Money += 10;
        UpdateMoney();
    }

    public void ShieldDeath()
    {
        Money += 20;
        UpdateMoney();
    }

    public void TankDeath()
    {
        Money += 50;
        UpdateMoney();
    }

    public void HealthHit()
    {
        LoseLives(1);
    }

    public void SpeedHit()
    {
        LoseLives(2);
    }

    public void ShieldHit()
    {
        LoseLives(3);
    }

    public void TankHit()
    {
        LoseLives(5);
    }

    void LoseLives(int amount)
    {
        Lives -= amount;
        UpdateLives();

        // LoadScene only requests the switch, so this frame still finishes; 5 lives and a tank hit
        // give 0 and end the game.
        if (Lives <= 0)
        {
            SceneManager.LoadScene("GameOverScene");
        }
    }
}
