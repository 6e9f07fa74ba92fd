// The start: it does the host's part, in place of Unity's scene and player. It builds the game's scene from its
// real classes, then reads lines of a number N and the keys to hold (LeftArrow, RightArrow, Space, R), runs N frames
// with them held and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Reads standard input until it ends. Each non-blank line is a frame count followed by key
    /// names: "30 RightArrow Space" runs 30 frames with both keys held, then prints one screen
    /// line. A count of 0 or less runs no frames but still prints.
    /// </summary>
    public static void Main()
    {
        // Fixing the culture makes int.Parse and the "0.00" formats in Screen use a dot as the
        // decimal separator on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }

            // The held keys are replaced rather than added to, so a line with only a count
            // releases every key. Enum.Parse throws on a name that KeyCode lacks, and it is
            // case-sensitive.
            Input.held = words.Skip(1).Select(Enum.Parse<KeyCode>).ToList();
            for (int i = int.Parse(words[0]); i > 0; i--)
            {
                Engine.Frame();
            }

            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// Engine.Clear drops any earlier scene, so Build can run again to restart from nothing, as the
    /// tests do. The objects made here are only registered; their Awake and Start messages wait for
    /// the first Engine.Frame.
    /// </summary>
    public static void Build()
    {
        Engine.Clear();
        UnityEngine.Random.InitState(4); // a play from the same input is the same play

        // The Camera constructor makes each new camera Camera.main, so after a rebuild this camera
        // replaces the old one.
        var camera = Add<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -100);
        var myCam = camera.gameObject.AddComponent<MyCam>();

        var floor = Add<Floor>("Floor");
        // Edge colliders start with no points, and Physics2D.Depth treats an edge with fewer than
        // two points as touching nothing. The floor and walls stop nothing until they are given
        // points.
        floor.FloorCollider = floor.gameObject.AddComponent<EdgeCollider2D>();
        var walls = Add<Walls>("Walls");
        walls.LeftWall = walls.gameObject.AddComponent<EdgeCollider2D>();
        walls.RightWall = walls.gameObject.AddComponent<EdgeCollider2D>();

        var graphics = Add<BallGFXParent>("BallGFXParent");
        graphics.BloodSplosion = Add<VisualEffect>("BloodSplosion", graphics.transform);
        graphics.BloodSplosion.enabled = false;
        graphics.prefabBaby = Graphic("Baby");
        graphics.prefabChild = Graphic("Child");
        graphics.prefabTeenager = Graphic("Teenager");
        graphics.prefabAdult = Graphic("Adult");
        graphics.prefabAstronaut = Graphic("Astronaut");

        // A throw at score 0 rises about 7 units.
        var ball = Add<Ball>("Ball");
        ball.transform.position = new Vector3(0, 0.5f, 0);
        // Rigidbody2D.Step divides forces by mass, so a force moves the ball a tenth as much as it
        // would move a body of mass 1. Gravity is not divided.
        ball.gameObject.AddComponent<Rigidbody2D>().mass = 10;
        ball.gameObject.AddComponent<CircleCollider2D>();
        ball.Graphics = graphics;
        myCam.Ball = ball.gameObject;

        var player = Add<Player>("Player");
        player.transform.position = new Vector3(0, -4.4f, 0);
        // A gravity scale of 0 keeps the player at y -4.4 instead of falling.
        player.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.gameObject.AddComponent<CircleCollider2D>();
        player.myCam = myCam;
        player.ball = ball;
        player.OffScreenIndicator = new GameObject("OffScreenIndicator");
        player.OffScreenIndicator.transform.parent = player.transform;
        player.OffScreenIndicator.SetActive(false);

        var audio = Add<Audio>("Audio");
        audio.ooh = Add<AudioSource>("ooh", audio.transform);
        audio.ohno = Add<AudioSource>("ohno", audio.transform);
        audio.way = Add<AudioSource>("way", audio.transform);
        audio.scoff1 = Add<AudioSource>("scoff1", audio.transform);
        audio.scoff2 = Add<AudioSource>("scoff2", audio.transform);
        audio.scoff3 = Add<AudioSource>("scoff3", audio.transform);

        var ui = Add<UI>("UI");
        ui.ScoreText = Text(ui, "ScoreText", "");
        ui.InstructionsAlive = Text(ui, "InstructionsAlive", "Left and Right move, Space throws the baby");
        ui.InstructionsDead = Text(ui, "InstructionsDead", "Oh no! R to restart");
        ui.YouWon = Text(ui, "YouWon", "You won!");
        ui.YouWonReplay = Text(ui, "YouWonReplay", "R to play again");
        ui.WinAnimation = Add<Animation>("WinAnimation", ui.transform);
        ui.BGP = graphics;

        var target = Add<Target>("Target");
        target.Burger = Add<SpriteRenderer>("Burger", target.transform);
        target.Pacifier = Add<SpriteRenderer>("Pacifier", target.transform);
        target.Study = Add<SpriteRenderer>("Study", target.transform);
        target.Money = Add<SpriteRenderer>("Money", target.transform);
        target.Coin = Add<SpriteRenderer>("Coin", target.transform);
        target.Apple = Add<SpriteRenderer>("Apple", target.transform);
        target.Rocket = Add<SpriteRenderer>("Rocket", target.transform);
        // A trigger gets no push-out in Physics2D.Step, and its contacts send OnTriggerEnter2D
        // instead of OnCollisionEnter2D.
        target.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        // As a prefab, the target is left out of the frame loop and of FindObjectsOfType, so only
        // its copies count as targets.
        Add<TargetSpawner>("TargetSpawner").Target = Engine.Prefab(target.gameObject);

        var explosion = Add<VisualEffect>("TargetExplosion").gameObject;
        explosion.tag = "TargetExplosion";
        // The explosion's tag is copied into each pooled copy. The pool starts with five, and
        // ShouldExpand lets it grow.
        Add<ObjectPool>("ObjectPool").ItemsToPool = new List<ObjectPoolItem>
        {
            new ObjectPoolItem { ObjectToPool = Engine.Prefab(explosion), AmountToPool = 5, ShouldExpand = true },
        };
    }

    /// <summary>
    /// The new GameObject registers itself with Engine. Setting the parent keeps the world
    /// position, which is the origin for a new object.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    static Text Text(UI ui, string name, string words)
    {
        var text = Add<Text>(name, ui.transform);
        text.text = words;
        return text;
    }

    // A ball graphic: a body held to the ball and limbs hinged to it, kept inactive until SwitchTo shows it.
    static GameObject Graphic(string name)
    {
        var graphic = Add<BallGFX>(name);
        graphic.body = graphic.gameObject.AddComponent<Rigidbody2D>();
        graphic.targetJoint = graphic.gameObject.AddComponent<TargetJoint2D>();
        graphic.limbs = new[] { Add<Rigidbody2D>("Arms", graphic.transform), Add<Rigidbody2D>("Legs", graphic.transform) };
        foreach (var limb in graphic.limbs)
        {
            limb.gameObject.AddComponent<HingeJoint2D>();
        }

        // No joint is simulated to hold the bodies to the ball: they float where they are.
        foreach (var body in graphic.GetComponentsInChildren<Rigidbody2D>())
        {
            body.gravityScale = 0;
        }

        graphic.gameObject.SetActive(false);
        // Instantiate keeps the inactive flag on its copies, so a copy stays hidden until
        // something activates it.
        return Engine.Prefab(graphic.gameObject);
    }

    public static string Screen()
    {
        // These lookups see only objects active in the hierarchy, so the graphic named is the
        // first active BallGFX. Texts and sprites are further filtered by their enabled flag.
        var texts = Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => t.text);
        var graphic = Object.FindObjectOfType<BallGFX>();
        var targets = Object.FindObjectsOfType<Target>();
        var pictures = targets.SelectMany(t => t.GetComponentsInChildren<SpriteRenderer>()).Where(s => s.enabled).Select(s => s.name).Distinct();
        var camera = Camera.main;
        var player = Object.FindObjectOfType<Player>();
        // At the start of play a line begins "Score: 0 | Left and Right move, Space throws the
        // baby | player (0.00, -4.40)". The Vector2 casts print only x and y, each to two
        // decimals.
        return $"{string.Join(" | ", texts)} | player {(Vector2)player.transform.position}"
            + $" | ball {(Vector2)Object.FindObjectOfType<Ball>().transform.position} | camera y {camera.transform.position.y:0.00} size {camera.orthographicSize:0.00}"
            + $" | {graphic.name.Replace("(Clone)", "")}, joints {(graphic.targetJoint.enabled ? "hold" : "let go")}"
            + $" | {targets.Length} targets: {string.Join(", ", pictures)} | explosions {ObjectPool.Inst.PooledObjects.Count(o => o.activeSelf)}"
            + $" | blood {(Object.FindObjectOfType<BallGFXParent>().BloodSplosion.enabled ? "shows" : "hidden")}"
            + $" | indicator {(player.OffScreenIndicator.activeSelf ? "shows" : "hidden")}";
    }
}
