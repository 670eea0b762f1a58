/*
 * Drives the whole game through the example host: Game.Start and Game.Do for commands and waits,
 * Engine.Frame for single frames, and direct prefab copies or bare colliders to stage a situation.
 * Each test starts from Game.Start, whose frame applies a new scene that marks all earlier objects
 * destroyed, but the engine, scene and input state stay static across tests. That is why parallel
 * runs are turned off. Timings count frames of Game.Step, 0.02 seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each thing the game does, through the scenes that example/ builds and the stand-in's frames.
public class GameTests
{
    /// <summary>
    /// Looked up by name each time, so it only works while the game scene is active.
    /// </summary>
    static SpawnManager Spawner => GameObject.Find("Manager").GetComponent<SpawnManager>();

    // Opens the game scene and runs its first frame, so that its scripts have started.
    static UIScript Play()
    {
        Game.Start();
        Game.Do("start");
        // The game scene is built at the end of the start frame, after that frame's Start calls,
        // so this frame runs its scripts' Start.
        Engine.Frame(Game.Step);
        return GameObject.Find("Manager").GetComponent<UIScript>();
    }

    /// <summary>
    /// Picks the enemy prefab holding a component whose type name is kind.
    /// </summary>
    static GameObject Prefab(string kind) =>
        new[] { Spawner.DefaultEnemy, Spawner.SpeedEnemy, Spawner.ShieldEnemy, Spawner.TankEnemy }.First(p => p.GetComponent(kind));

    static GameObject Make(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

    static GameObject Collider(string tag, Vector3 position)
    {
        var o = new GameObject(tag) { tag = tag };
        o.transform.position = position;
        o.AddComponent<CircleCollider2D>().radius = 0.1f;
        return o;
    }

    static void AssertNear(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).sqrMagnitude < 0.0025f, $"expected {expected.x},{expected.y} but was {actual.x},{actual.y}");

    [Fact]
    public void StartButtonLoadsTheGameScene()
    {
        Game.Start();
        Assert.StartsWith("GameScene", Game.Do("start"));
    }

    [Fact]
    public void ClockCountsSecondsAndSpawnsEnemiesAtTheStartPoint()
    {
        Play();
        Assert.Contains("Time: 2 | enemies 1,", Game.Do("wait 1"));
        AssertNear(new Vector3(-6, 3, 0), GameObject.Find("Enemy").transform.position);
        Assert.Contains("Time: 11 | enemies 5,", Game.Do("wait 9"));
        Assert.Equal(11, StaticVariables.Time);
    }

    [Fact]
    public void SpawnScheduleChangesAt30_60_90_120And150Seconds()
    {
        Game.Start();
        Game.Do("start");
        string[] kinds = { "HealthEnemy", "SpeedEnemy", "ShieldEnemy", "TankEnemy" };
        var spawned = kinds.ToDictionary(k => k, k => new List<int>());
        // Steps the spawn routine by hand, one MoveNext per second of game time, with no frames
        // run; new objects go to the end of Engine.Objects, so those past the old count are that
        // step's spawns.
        var routine = Spawner.Spawner();
        for (int time = 1; time <= 160; time++)
        {
            int before = Engine.Objects.Count;
            routine.MoveNext();
            foreach (var o in Engine.Objects.Skip(before))
                spawned[kinds.First(k => o.GetComponent(k))].Add(time);
        }
        Assert.Equal(Every(2, 2, 30).Concat(Every(35, 5, 115)).Concat(Every(122, 2, 160)), spawned["HealthEnemy"]);
        Assert.Equal(Every(32, 2, 60).Concat(Every(65, 5, 115)).Concat(Every(122, 2, 160)), spawned["SpeedEnemy"]);
        Assert.Equal(Every(62, 2, 90).Concat(Every(95, 5, 115)).Concat(Every(122, 2, 160)), spawned["ShieldEnemy"]);
        Assert.Equal(Every(95, 5, 145).Concat(Every(153, 3, 159)), spawned["TankEnemy"]);
    }

    /// <summary>
    /// Every(2, 2, 30) gives 2, 4, ..., 30, and Every(153, 3, 159) gives 153, 156, 159.
    /// </summary>
    static IEnumerable<int> Every(int first, int step, int last) => Enumerable.Range(0, (last - first) / step + 1).Select(i => first + i * step);

    [Fact]
    public void EnemyWalksThePathInOrderFacingItsWayAndStopsAtEnd()
    {
        Play();
        // Untagging End keeps the enemy from being treated as leaked there, so it can be watched
        // to the last corner.
        GameObject.Find("End").tag = "Untagged";
        var enemy = Make(Spawner.DefaultEnemy, -6, 3);
        Game.Do("wait 5");
        // At speed 1, five seconds from (-6, 3) reach (-1, 3), heading along +x.
        AssertNear(new Vector3(-1, 3, 0), enemy.transform.position);
        AssertNear(new Vector3(1, 0, 0), enemy.transform.up);
        Game.Do("wait 7");
        // Twelve seconds in all: ten along the top edge to (4, 3), then two down to (4, 1).
        AssertNear(new Vector3(4, 1, 0), enemy.transform.position);
        AssertNear(new Vector3(0, -1, 0), enemy.transform.up);
        Game.Do("wait 20");
        // The path is 10 + 6 + 8 = 24 units long, so after 32 seconds the enemy waits at the last
        // corner.
        AssertNear(new Vector3(-4, -3, 0), enemy.transform.position);
        Assert.Equal(new[] { "Point", "Point", "Point", "End" }, enemy.GetComponent<FollowPath>().points.Select(p => p.name));
    }

    [Theory]
    [InlineData("HealthEnemy", 0, 4f)]
    [InlineData("SpeedEnemy", 150, 16f)]
    [InlineData("ShieldEnemy", 250, 60f)]
    [InlineData("TankEnemy", 300, 580f)]
    public void EnemyHealthGrowsWithTheGameTimeAtItsSpawn(string kind, int gameTime, float health)
    {
        Play();
        // Set before the copy's first frame, so the health fixed at its start uses this game time.
        Spawner.GameTime = gameTime;
        dynamic enemy = Make(Prefab(kind), 0, 0).GetComponent(kind);
        Engine.Frame(Game.Step);
        Assert.Equal(health, (float)enemy.Health, 3);
    }

    [Theory]
    [InlineData("HealthEnemy", 11.25f, 5, 4)]
    [InlineData("SpeedEnemy", 11.25f, 10, 4)]
    [InlineData("ShieldEnemy", 8.75f, 20, 4)]
    [InlineData("TankEnemy", 11.5f, 50, 0)]
    public void ProjectilesDamageEachEnemyByItsAmountsAndAKillPays(string kind, float damage, int reward, int projectilesLeft)
    {
        Play();
        var enemyObject = Make(Prefab(kind), 0, 0);
        dynamic enemy = enemyObject.GetComponent(kind);
        Engine.Frame(Game.Step);
        // Reset after that first frame so the expected damage is counted from 12.
        enemy.Health = 12f;
        // All four projectile kinds land on the enemy in the same frame; the expected damage is
        // their total, and projectilesLeft is the shots not removed.
        var shots = new[] { "Projectile", "HeavyProjectile", "EMPProjectile", "LaserProjectile" }
            .Select(tag => Collider(tag, enemyObject.transform.position)).ToList();
        Engine.Frame(Game.Step);
        Assert.Equal(12 - damage, (float)enemy.Health, 3);
        Assert.Equal(projectilesLeft, shots.Count(s => s));
        enemy.Health = 0f;
        Assert.Contains($"Money: {100 + reward} |", Game.Do("wait 0.02"));
        Assert.True(enemyObject == null);
    }

    [Theory]
    [InlineData("HealthEnemy", 1)]
    [InlineData("SpeedEnemy", 2)]
    [InlineData("ShieldEnemy", 3)]
    [InlineData("TankEnemy", 5)]
    public void LeakRemovesTheEnemyAndCostsLivesAndTheLastBringsGameOver(string kind, int lives)
    {
        var ui = Play();
        ui.Lives = 5;
        // Placed on End at (-4, -3), the centres coincide, well inside the 0.3 + 0.1 reach, so the
        // first frame triggers the leak; with 5 lives, only the tank's loss of 5 ends the game.
        var enemy = Make(Prefab(kind), -4, -3);
        Engine.Frame(Game.Step);
        Assert.True(enemy == null);
        Assert.Equal("Lives: " + (5 - lives), ui.LivesText.text);
        Assert.Equal(lives < 5 ? "GameScene" : "GameOverScene", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("default", 50)]
    [InlineData("heavy", 100)]
    [InlineData("emp", 150)]
    [InlineData("laser", 200)]
    public void BoughtTowerFollowsTheMouseAndAClickPlacesItAndPaysItsCost(string kind, int cost)
    {
        var ui = Play();
        ui.Money = 200;
        Game.Do("buy " + kind);
        // With the camera at the origin, one pixel is 2 × 5 / 600 = 1/60 unit, so pixel (460, 360)
        // becomes ((460 - 400)/60, (360 - 300)/60) = (1, 1).
        Game.Do("mouse 460 360");
        var tower = GameObject.Find("Tower");
        AssertNear(new Vector3(1, 1, 0), tower.transform.position);
        Assert.Contains($"Money: {200 - cost} |", Game.Do("click"));
        Game.Do("mouse 100 100");
        AssertNear(new Vector3(1, 1, 0), tower.transform.position);
    }

    [Fact]
    public void ShopMakesNothingWhenTheMoneyFallsShort()
    {
        Play();
        // Money 100 is below the laser's 200, so Buy copies nothing.
        Assert.Contains("towers 0", Game.Do("buy laser"));
    }

    [Fact]
    public void EscapeCancelsAnUnplacedTowerAndRemovesShieldEnemies()
    {
        Play();
        Make(Spawner.ShieldEnemy, 0, 0);
        Make(Spawner.DefaultEnemy, 0, -1);
        Game.Do("buy default");
        Game.Do("click");
        Game.Do("buy default");
        // One tower is placed for 50; esc drops the second, unplaced one and the shield enemy,
        // leaving the default enemy.
        Assert.Contains("Money: 50 | Lives: 10 | Time: 1 | enemies 1, towers 1,", Game.Do("esc"));
    }

    [Theory]
    [InlineData("default", "Projectile", "DefaultTowerAnimation", 2, true)]
    [InlineData("heavy", "HeavyProjectile", "HeavyTowerAnimation", 1, true)]
    [InlineData("emp", "EMPProjectile", "EMPTowerAnimation", 1, false)]
    [InlineData("laser", "LaserProjectile", "LaserTowerAnimation", 30, true)]
    public void PlacedTowerAimsAtTheNearerEnemyAndFiresAtItsRate(string kind, string projectileTag, string animation, int shotsIn3Seconds, bool turns)
    {
        var ui = Play();
        ui.Money = 200;
        var far = Collider("Enemy", new Vector3(0, -2, 0));
        // The tower sits at the screen centre, the origin: near is 1.5 away along +x and far is 2
        // away along -y, both within the 3 + 0.1 reach.
        var near = Collider("Enemy", new Vector3(1.5f, 0, 0));
        Game.Do("buy " + kind);
        Game.Do("mouse 400 300");
        Game.Do("click");
        var shots = new HashSet<GameObject>();
        // 151 frames, a little over three seconds.
        for (int frame = 3; frame <= 153; frame++)
        {
            Engine.Frame(Game.Step);
            shots.UnionWith(Engine.Objects.Where(o => o.tag == projectileTag));
        }
        var tower = GameObject.Find("Tower");
        Assert.Equal(shotsIn3Seconds, shots.Count);
        // A turning tower ends facing the near enemy along +x; the EMP tower keeps its starting
        // up.
        AssertNear(turns ? new Vector3(1, 0, 0) : Vector3.up, tower.transform.up);
        var animator = tower.GetComponent<Animator>();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(animation));
        Object.Destroy(far);
        Object.Destroy(near);
        Game.Do("wait 2");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(animation + "Idle"));
    }

    [Fact]
    public void ProjectileFliesAlongItsUpAndIsRemovedOutOfView()
    {
        var ui = Play();
        // A -90 degree turn about z points up along +x; with SpeedMultiplier 10 and a 0.02 frame,
        // the test expects 0.2 of movement from (0, 1).
        var shot = Object.Instantiate(ui.DefaultTower.GetComponent<TowerOne>().projectile, Vector3.up, Quaternion.AngleAxis(-90, Vector3.forward));
        Engine.Frame(Game.Step);
        AssertNear(new Vector3(0.2f, 1, 0), shot.transform.position);
        Game.Do("wait 1");
        // The view reaches about 6.67 units sideways (5 × 800 / 600), so a second of flight takes
        // the shot out of view and it is expected to be gone.
        Assert.True(shot == null);
    }

    [Fact]
    public void LeftAloneTheLivesRunOutAndGameOverShowsTheTimeSurvived()
    {
        Play();
        // No towers are ever placed, so the lives are expected to run out within the minute.
        var status = Game.Do("wait 60");
        Assert.StartsWith($"GameOverScene | Time Survived: {StaticVariables.Time} Seconds |", status);
        Assert.InRange(StaticVariables.Time, 30, 60);
    }
}
