/*
 * Plays the game as xUnit facts. The constructor rebuilds the scene with Game.Build and runs one
 * frame so every script has had Awake and Start. Each test then holds keys through Run and reads
 * the scene back through lookups of its active objects. Engine, Input, Camera.main and the Inst
 * and inst fields are static, so every test relies on that rebuild to start from the same seeded
 * state. Several facts set a score, position or level directly to reach a case without playing up
 * to it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The jobs of ../shared/jobs.md, played on the scene that the start builds with keys held as a player would,
// then the rules that they rest on. Each test begins one frame into a new scene.
public class GameTests
{
    /// <summary>
    /// These lookups run on each use and see only active objects. After a restart or a level change
    /// they return the new copies, not the hidden old ones.
    /// </summary>
    static Player Player => Object.FindObjectOfType<Player>();
    static Ball Ball => Object.FindObjectOfType<Ball>();
    static BallGFX Graphic => Object.FindObjectOfType<BallGFX>();
    static Target[] Targets => Object.FindObjectsOfType<Target>();

    public GameTests()
    {
        Game.Build();
        // Without this frame no Awake or Start would have run, and StartLoadsTheScene expects all
        // 195 targets to exist already.
        Run(1);
    }

    static void Run(int frames, params KeyCode[] keys)
    {
        // The same keys stay held for every frame of the call; a call with no keys holds none.
        Input.held = keys;
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    static Rigidbody2D Body(Component component) => component.GetComponent<Rigidbody2D>();

    static string[] Texts() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled).Select(t => t.text).ToArray();

    /// <summary>
    /// Single throws unless each target shows exactly one enabled sprite, so every caller also
    /// checks that rule.
    /// </summary>
    static string[] Pictures() => Targets.Select(t => t.GetComponentsInChildren<SpriteRenderer>().Single(s => s.enabled).name).Distinct().ToArray();

    [Fact]
    public void StartLoadsTheScene()
    {
        var floor = Object.FindObjectOfType<Floor>().FloorCollider.points;
        var wall = Object.FindObjectOfType<Walls>().RightWall.points;
        // 8.89 is the camera's half width: orthographicSize 5 times aspect 16/9 gives 8.888.
        Assert.Equal((-8.89, -5, 8.89, -5), (Math.Round(floor[0].x, 2), floor[0].y, Math.Round(floor[1].x, 2), floor[1].y));
        Assert.Equal((8.89, -5, 200), (Math.Round(wall[0].x, 2), wall[0].y, wall[1].y));
        Assert.Equal(195, Targets.Length);
        Assert.Equal(new[] { "Pacifier" }, Pictures());
        Assert.Equal(5, ObjectPool.Inst.PooledObjects.Count(o => !o.activeSelf));
        Assert.Equal("Baby(Clone)", Graphic.name);
        Assert.Equal(new[] { "Score: 0", "Left and Right move, Space throws the baby" }, Texts());
    }

    [Fact]
    public void ArrowsMoveThePlayerWhichSlowsDownAndStopsAtTheWalls()
    {
        Run(20, KeyCode.RightArrow);
        var pushed = Body(Player).velocity.x;
        Assert.True(pushed > 0 && Player.transform.position.x > 0);
        Run(20);
        // After release the speed has dropped by more than 0.1 but is still above 0.1, so the
        // player slows gradually rather than stopping.
        Assert.InRange(Body(Player).velocity.x, 0.1, pushed - 0.1);
        Run(300, KeyCode.LeftArrow);
        // -8.39 is 0.5, the player's collider radius, inside -8.89, the screen's left edge.
        Assert.Equal(-8.39, Player.transform.position.x, 2);
        Assert.Equal(0, Body(Player).velocity.x);
    }

    [Fact]
    public void AFallingBallIsCaughtAndRidesOnThePlayer()
    {
        Run(60);
        // 60 frames are 1.2 s. By then the ball rests exactly 0.5 above the player's centre.
        Assert.Equal((Vector2)Player.transform.position + Vector2.up * 0.5f, (Vector2)Ball.transform.position);
        Assert.True(Audio.inst.ooh.isPlaying);
    }

    [Fact]
    public void SpaceThrowsTheCaughtBallUpWithThePlayersVelocity()
    {
        Run(60);
        Run(10, KeyCode.RightArrow);
        var carried = Body(Player).velocity.x;
        Run(1, KeyCode.RightArrow, KeyCode.Space);
        Assert.True(Audio.inst.way.isPlaying);
        Assert.Equal(carried, Body(Ball).velocity.x, 3);
        Assert.InRange(Body(Ball).velocity.y, 11, 12.5);
        Assert.NotEqual(0, Body(Ball).angularVelocity);

        var rising = Body(Ball).velocity.y;
        Run(1, KeyCode.Space);
        // One frame after the throw only gravity changes the ball's vertical speed, lowering it by
        // 9.81 × 0.02 = 0.1962.
        Assert.Equal(rising - 9.81f * Engine.dt, Body(Ball).velocity.y, 3);

        // A fresh scene lets the ball be thrown again at score 300, which must start more than 10
        // units per second faster than the score-0 throw.
        Game.Build();
        Run(60);
        UI.inst.Score = 300;
        Run(1, KeyCode.Space);
        Assert.True(Body(Ball).velocity.y > rising + 10);
    }

    [Fact]
    public void AHitTargetScoresOnceAndItsExplosionIsHiddenThreeSecondsLater()
    {
        Run(60);
        var target = Targets[0];
        foreach (var other in Targets.Skip(1))
        {
            other.gameObject.SetActive(false);
        }

        // With every other target hidden, only this one, 3 units above the caught ball, can be
        // hit.
        target.transform.position = Ball.transform.position + Vector3.up * 3;
        Run(1, KeyCode.Space);
        Run(20);
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(5, UI.inst.Score);
        Assert.NotEqual(0, Body(Ball).velocity.x);
        Assert.Single(new[] { Audio.inst.scoff1, Audio.inst.scoff2, Audio.inst.scoff3 }, s => s.isPlaying);
        var explosion = ObjectPool.Inst.PooledObjects.Single(o => o.activeSelf);
        Assert.Equal((Vector2)target.transform.position, (Vector2)explosion.transform.position);
        // 150 frames are 3 s at 0.02 s each, so the explosion shown during the previous 20 frames
        // has been out more than three seconds.
        Run(150);
        Assert.False(explosion.activeSelf);
    }

    [Fact]
    public void FiftyPointsMakeANewLevel()
    {
        // 95 plus the 5 that one hit gives, as the previous test shows, makes 100, and level 2 is
        // expected.
        UI.inst.Score = 95;
        UI.inst.TargetHit();
        Assert.Equal(2, UI.inst.Level);
        Assert.Equal("Child(Clone)", Graphic.name);
        Assert.Equal(new[] { "Burger" }, Pictures());
    }

    [Fact]
    public void TheFloorKillsTheBallForGood()
    {
        // 80 frames moving right take the player away from the falling ball. The ball lands at y
        // -4.5: the floor's -5 plus its radius of 0.5.
        Run(80, KeyCode.RightArrow);
        Assert.True(Ball.isDead);
        Assert.Equal(new Vector2(0, -4.5f), (Vector2)Ball.transform.position);
        Assert.Equal(Vector2.zero, Body(Ball).velocity);
        Assert.False(Graphic.targetJoint.enabled);
        Assert.All(Graphic.GetComponentsInChildren<HingeJoint2D>(), joint => Assert.False(joint.enabled));
        var blood = Object.FindObjectOfType<BallGFXParent>().BloodSplosion;
        Assert.True(blood.enabled);
        Assert.Equal(new Vector3(0, -4.5f, -10), blood.transform.position);
        Assert.True(Audio.inst.ohno.isPlaying);
        Assert.Equal(new[] { "Score: 0", "Oh no! R to restart" }, Texts());

        // 100 more frames show the death lasts: the ball stays put and the one-second ooh clip has
        // ended.
        Run(100, KeyCode.LeftArrow);
        Assert.True(Player.transform.position.x < -1);
        Assert.Equal(new Vector2(0, -4.5f), (Vector2)Ball.transform.position);
        Assert.False(Audio.inst.ooh.isPlaying);
    }

    [Fact]
    public void FlyingOffTheTopWins()
    {
        // Console output is captured because the win animation shows only as the line
        // Animation.Play prints.
        var screen = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Run(60);
        UI.inst.Score = 700;
        Run(1, KeyCode.Space);
        Run(300);
        Console.SetOut(screen);
        Assert.Equal(new[] { "You won!", "R to play again" }, Texts().Skip(2));
        Assert.Contains("animation: WinAnimation", output.ToString());
        Assert.Equal(new Vector3(0, 200, 0), Ball.transform.position);
    }

    [Fact]
    public void RAfterADeathStartsAgain()
    {
        // R while the ball is alive changes nothing, so the score stays 10.
        UI.inst.Score = 10;
        Run(1, KeyCode.R);
        Assert.Equal(10, UI.inst.Score);

        Run(80, KeyCode.RightArrow);
        // The dead graphic and targets are kept to show that R makes new copies rather than
        // reusing them.
        var dead = (Graphic, Targets);
        Run(1, KeyCode.R);
        Assert.Equal(0, Player.transform.position.x);
        Assert.Equal(new Vector2(0, 0.5f), (Vector2)Ball.transform.position);
        Assert.False(Ball.isDead);
        Assert.NotSame(dead.Graphic, Graphic);
        Assert.Equal("Baby(Clone)", Graphic.name);
        Assert.True(Graphic.targetJoint.enabled);
        Assert.Equal(195, Targets.Except(dead.Targets).Count());
        Assert.Equal(new[] { "Pacifier" }, Pictures());
        Assert.Equal((0, 0), (UI.inst.Score, UI.inst.Level));
        Assert.Equal(new[] { "Score: 0", "Left and Right move, Space throws the baby" }, Texts());
    }

    [Fact]
    public void TheCameraFollowsTheBallUpAndWidens()
    {
        var camera = Camera.main;
        Assert.Equal((0, 5), (camera.transform.position.y, camera.orthographicSize));
        Ball.transform.position = new Vector3(0, 70, 0);
        Run(1);
        // At ball height 70 the camera sits at 69 with size 7. At 300, instead of 299 and 30, it
        // stops at 150 with size 8.
        Assert.Equal(Ball.transform.position.y - 1, camera.transform.position.y, 3);
        Assert.Equal(Ball.transform.position.y / 10, camera.orthographicSize, 3);
        Ball.transform.position = new Vector3(0, 300, 0);
        Run(1);
        Assert.Equal((150, 8), (camera.transform.position.y, camera.orthographicSize));
    }

    [Fact]
    public void TheIndicatorShowsWhileTheCameraIsUp()
    {
        var camera = Camera.main;
        var indicator = Player.OffScreenIndicator;
        Ball.transform.position = new Vector3(0, 10, 0);
        Run(1);
        Assert.True(indicator.activeSelf);
        // The indicator sits 0.1 below the camera's bottom edge, which is its centre minus
        // orthographicSize.
        Assert.Equal(camera.transform.position.y - camera.orthographicSize - 0.1f, indicator.transform.position.y, 3);
        Ball.transform.position = new Vector3(0, 0.5f, 0);
        Run(1);
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void PlayScoffTakesAFreeScoffWhenItsPickIsPlaying()
    {
        // Each Play keeps a source playing for one second, so only scoff1 is free.
        Audio.inst.scoff2.Play();
        Audio.inst.scoff3.Play();
        UnityEngine.Random.InitState(0); // picks scoff3
        Audio.inst.PlayScoff();
        Assert.True(Audio.inst.scoff1.isPlaying);
    }

    [Fact]
    public void ObjectPoolReusesInactiveObjectsThenExpandsByTagOrGivesNull()
    {
        var pool = ObjectPool.Inst;
        // Renaming every pooled object shows that the lookup goes by tag, not by name.
        pool.PooledObjects.ForEach(o => o.name = "Explosion");
        var first = pool.GetPooledObject("TargetExplosion");
        first.SetActive(true);
        Assert.NotSame(first, pool.GetPooledObject("TargetExplosion"));
        pool.PooledObjects.ForEach(o => o.SetActive(true));
        Assert.Null(pool.GetPooledObject("Other"));

        // With all five active and ShouldExpand set, a new object is added, making 6. It comes
        // back inactive, so the next call returns it again.
        var grown = pool.GetPooledObject("TargetExplosion");
        Assert.Equal(6, pool.PooledObjects.Count);
        Assert.Same(grown, pool.GetPooledObject("TargetExplosion"));
        grown.SetActive(true);
        pool.ItemsToPool[0].ShouldExpand = false;
        Assert.Null(pool.GetPooledObject("TargetExplosion"));
    }

    [Fact]
    public void EachLevelHasItsBallGraphicAndTargetPicture()
    {
        // Entry i names the graphic and target picture expected at level i, for levels 0 to 14.
        var graphics = "Baby Baby Child Child Teenager Teenager Teenager Adult Adult Adult Adult Adult Adult Astronaut Astronaut".Split(' ');
        var pictures = "Pacifier Apple Burger Study Study Burger Money Money Burger Money Study Study Study Rocket Rocket".Split(' ');
        for (int level = 0; level < 15; level++)
        {
            UI.inst.Level = level;
            UI.inst.UpdateLevelState();
            Assert.Equal((level, graphics[level] + "(Clone)", pictures[level]), (level, Graphic.name, Pictures().Single()));
        }
    }

    [Fact]
    public void SwitchToKeepsPlaceTargetRotationAndSpin()
    {
        var baby = Graphic;
        baby.transform.position = new Vector3(1, 2, 0);
        baby.targetJoint.target = new Vector2(3, 4);
        baby.body.rotation = 30;
        baby.body.angularVelocity = 40;
        // SwitchTo(4) is expected to show the astronaut, carrying over the position, joint target,
        // rotation and spin.
        Object.FindObjectOfType<BallGFXParent>().SwitchTo(4);
        var astronaut = Graphic;
        Assert.False(baby.gameObject.activeSelf);
        Assert.Equal("Astronaut(Clone)", astronaut.name);
        Assert.Equal((new Vector3(1, 2, 0), new Vector2(3, 4), 30f, 40f), (astronaut.transform.position, astronaut.targetJoint.target, astronaut.body.rotation, astronaut.body.angularVelocity));
    }
}
