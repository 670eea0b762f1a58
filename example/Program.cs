// The start: the host's part that Unity's scene files and player loop do, on the engine stand-in in stubs/.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

Game.Start();
Console.WriteLine(Game.Status());
string line;
// Reading stops at end of input or on a line that trims to quit; every other line goes to Do, and
// a blank one gets the help text.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.WriteLine(Game.Do(line));

public static class Game
{
    /// <summary>
    /// Seconds per simulated frame: each Frame call advances the clock by this much, so one second
    /// is 50 frames.
    /// </summary>
    public const float Step = 0.02f;
    const string Help = "commands: start | buy default|heavy|emp|laser | mouse X Y | click | esc | wait SECONDS | quit";
    /// <summary>
    /// Path corners in walking order; the last becomes the End object and the others are each named
    /// Point.
    /// </summary>
    static readonly Vector3[] PathPoints = { new(-6, 3, 0), new(4, 3, 0), new(4, -3, 0), new(-4, -3, 0) };

    // Registers the three scenes and opens the main menu.
    public static void Start()
    {
        SceneManager.Register("MainMenu", () => new GameObject("Menu").AddComponent<StartGame>());
        SceneManager.Register("GameScene", BuildGameScene);
        SceneManager.Register("GameOverScene", () => new GameObject("GameOver").AddComponent<ShowTime>().Time = Text("Time Survived"));
        SceneManager.LoadScene("MainMenu");
        // LoadScene only records the request, and the engine builds the scene at the end of this
        // frame, so the menu exists before the first status.
        Engine.Frame(Step);
    }

    static void BuildGameScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var path = new GameObject("Path").transform;
        for (int i = 0; i < PathPoints.Length; i++)
        {
            var point = new GameObject(i < PathPoints.Length - 1 ? "Point" : "End");
            point.transform.position = PathPoints[i];
            point.transform.SetParent(path);
        }
        // End's tag and small collider make it overlap an enemy (radius 0.3) whenever their
        // centres are closer than 0.4.
        var end = GameObject.Find("End");
        end.tag = "END";
        end.AddComponent<CircleCollider2D>().radius = 0.1f;

        var manager = new GameObject("Manager");
        var ui = manager.AddComponent<UIScript>();
        ui.MoneyText = Text("Money");
        ui.LivesText = Text("Lives");
        ui.DefaultTower = Tower<TowerOne>("Projectile");
        ui.HeavyTower = Tower<TowerTwo>("HeavyProjectile");
        ui.EMPTower = Tower<TowerThree>("EMPProjectile");
        ui.LaserTower = Tower<TowerFour>("LaserProjectile");
        var spawn = manager.AddComponent<SpawnManager>();
        // Find returns the first match in creation order, so the start point is the first corner,
        // (-6, 3, 0).
        spawn.StartPoint = GameObject.Find("Point").transform;
        spawn.Time = Text("Time");
        spawn.DefaultEnemy = Enemy<HealthEnemy>(1f);
        spawn.SpeedEnemy = Enemy<SpeedEnemy>(2f);
        spawn.ShieldEnemy = Enemy<ShieldEnemy>(0.8f);
        spawn.TankEnemy = Enemy<TankEnemy>(0.5f);
    }

    static TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

    static GameObject Prefab(string tag, float radius)
    {
        // MakePrefab takes the template out of the scene, so it gets no frame calls and Status
        // counts only its copies, which inherit the tag.
        var prefab = new GameObject(tag) { tag = tag }.MakePrefab();
        prefab.AddComponent<CircleCollider2D>().radius = radius;
        return prefab;
    }

    static GameObject Enemy<T>(float speed) where T : Component, new()
    {
        var enemy = Prefab("Enemy", 0.3f);
        enemy.AddComponent<FollowPath>().MoveSpeed = speed;
        enemy.AddComponent<T>();
        return enemy;
    }

    static GameObject Tower<T>(string projectileTag) where T : Component, new()
    {
        var tower = Prefab("Tower", 3f);
        // dynamic binds animator and projectile by name at run time, so every tower type given
        // here needs public members with those names or the assignment throws.
        dynamic script = tower.AddComponent<T>();
        script.animator = tower.AddComponent<Animator>();
        script.projectile = Prefab(projectileTag, 0.1f);
        script.projectile.AddComponent<ProjectileScript>().SpeedMultiplier = 10;
        return tower;
    }

    // Runs one typed command, then one frame (or frames for as long as it waits), and tells the status.
    public static string Do(string line)
    {
        // Appending an empty word keeps words[1] in range for one-word commands: a bare buy
        // matches no case and gets Help, and mouse 5 fails to parse the empty word and gets Help
        // too.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
        // Null outside the game scene, where the buy commands do nothing.
        var ui = GameObject.Find("Manager")?.GetComponent<UIScript>();
        int frames = 1;
        try
        {
            switch (words[0])
            {
                case "start": GameObject.Find("Menu")?.GetComponent<StartGame>().LoadGame(); break;
                case "buy" when words[1] == "default": ui?.BuyDefault(); break;
                case "buy" when words[1] == "heavy": ui?.BuyHeavy(); break;
                case "buy" when words[1] == "emp": ui?.BuyEMP(); break;
                case "buy" when words[1] == "laser": ui?.BuyLaser(); break;
                case "mouse": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); break;
                // A press lasts one frame: the frame run below sees it and clears it at its end.
                case "click": Input.Press(KeyCode.Mouse0); break;
                case "esc": Input.Press(KeyCode.Escape); break;
                // Seconds become whole frames by rounding: wait 1 runs 50 frames, and wait 0 or a
                // negative time runs none.
                case "wait": frames = (int)Math.Round(Number(words[1]) / Step); break;
                default: return Help;
            }
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
        {
            return Help;
        }
        for (int i = 0; i < frames; i++)
            Engine.Frame(Step);
        return Status();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // The scene's name, what its texts show, and how many enemies, towers and projectiles it holds.
    public static string Status()
    {
        var objects = Engine.Objects;
        var texts = objects.Select(o => o.GetComponent<TextMeshProUGUI>()?.text).Where(t => t != null);
        // Texts follow the scene name in object creation order, e.g. GameScene | Money: 100 |
        // Lives: 10 | ..., then the counts.
        return string.Join(" | ", texts.Prepend(SceneManager.GetActiveScene().name)) +
            $" | enemies {objects.Count(o => o.tag == "Enemy")}, towers {objects.Count(o => o.tag == "Tower")}," +
            $" projectiles {objects.Count(o => o.GetComponent<ProjectileScript>())}";
    }
}
