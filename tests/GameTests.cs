using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the example's scenes through the stand-in with the example's own commands.
public class GameTests
{
    private readonly StringWriter output = new();

    public GameTests() => Start();

    // Starts the game as a new process would: the game's statics as they are at launch.
    private void Start()
    {
        GameManager.OnStageReset = null;
        GameManager.RoundTime = 0;
        Engine.Out = output;
        Engine.Start(Scenes.All);
    }

    private static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    // From the menu into Level1, where any key starts round 0.
    private static PlayerMovement Level(params string[] commands)
    {
        Run("click Play", "wait 0.5", "press x", "release x");
        Run(commands);
        return GameManager.Instance.currentPlayer;
    }

    private static GameManager Manager => GameManager.Instance;
    private static bool Active(string name) => Engine.Find(name) != null;
    private static bool Solid(string name) => Engine.Find(name).GetComponents<Collider2D>().Any(c => !c.isTrigger && c.enabled);

    [Fact]
    public void AnyKeyStartsRoundZeroWithABodyTheCameraFollows()
    {
        Run("click Play", "wait 0.5");
        Assert.True(Active("PressAnyKey"));
        Assert.Equal(-1, Manager.round);

        Run("press x", "release x");
        Assert.Equal(0, Manager.round);
        PlayerMovement body = Assert.Single(Engine.Objects, g => g.GetComponent<PlayerMovement>() != null).GetComponent<PlayerMovement>();
        Assert.Equal(0, body.transform.position.x, 2);
        Assert.False(Active("PressAnyKey"));

        Run("press d", "wait 0.5");
        Assert.True(body.transform.position.x > 1);
        Assert.Equal(body.transform.position.x, Engine.Find("PlayerCam").transform.position.x, 2);

        // A second GameManager that awakes is the one destroyed; the first keeps its place and its input.
        GameManager first = Manager;
        UnityEngine.Object.Instantiate(first);
        Run("wait 0.1");
        Assert.True(Manager == first && first);
        Assert.Same(first.GetComponent<UnityEngine.InputSystem.PlayerInput>(), GameManager.Input);
        Assert.Single(Engine.Objects, g => g.GetComponent<GameManager>() != null);
    }

    [Fact]
    public void KeysMoveTurnAndJumpOnlyFromTheGround()
    {
        PlayerMovement body = Level("press d", "wait 0.5", "release d", "wait 0.3");
        float right = body.transform.position.x;
        Assert.InRange(right, 2, 3);
        Assert.Equal(1, body.transform.localScale.x);

        Run("press a", "wait 0.3");
        Assert.True(body.transform.position.x < right);
        Assert.Equal(-1, body.transform.localScale.x);
        Run("release a", "wait 0.3");
        float stopped = body.transform.position.x;
        Run("wait 0.3");
        Assert.Equal(stopped, body.transform.position.x, 2);

        var rb = body.GetComponent<Rigidbody2D>();
        Run("press space", "release space", "wait 0.2");
        Assert.True(body.transform.position.y > 0.5f);
        float rising = rb.velocity.y;
        Run("press space");
        Assert.True(rb.velocity.y < rising, "a jump in mid-air does nothing");
        Run("wait 1");
        Assert.True(body.GetComponent<CharacterController2D>().m_Grounded);
        Assert.Equal(0, body.transform.position.y, 1);
    }

    [Fact]
    public void TimerCountsDownAndKillsTheBodyAtZero()
    {
        PlayerMovement body = Level("wait 1");
        Assert.Equal("00:28", Engine.Find("Timer").GetComponent<TMP_Text>().text);
        Run("wait 28.9");
        Assert.False(body.dead);
        Run("wait 0.2");
        Assert.True(body.dead);
        Run("wait 1");
        Assert.Equal(1, Manager.round);
        Assert.NotSame(body, Manager.currentPlayer);
    }

    [Fact]
    public void KillLeavesAGhostAndASplatterThenANewRoundStarts()
    {
        PlayerMovement body = Level("press k");
        Assert.True(body.dead);
        Assert.Equal(1, Manager.deathCounter);
        Assert.All(Engine.Find("Splatter(Clone)").GetComponentsInChildren<SpriteRenderer>(), drop => Assert.Equal(body.color, drop.color));

        Run("wait 0.9");
        Assert.Equal(0, Manager.round);
        Run("wait 0.2");
        Assert.Equal(1, Manager.round);
        PlayerMovement next = Manager.currentPlayer;
        Assert.NotSame(body, next);
        Assert.False(next.dead);
        Assert.NotEqual(body.color, next.color);
        Assert.Contains(body, Manager.ghosts);
        Assert.Equal(0.5f, Assert.Single(body.GetComponentsInChildren<SpriteRenderer>()).color.a);
    }

    [Fact]
    public void SpikesKillOnEnteringAndTheMistOnLeaving()
    {
        PlayerMovement body = Level("press a", "wait 1", "release a", "wait 0.2");
        Assert.False(body.dead);
        Run("press space", "wait 0.3");
        Assert.True(body.dead);

        PlayerMovement next = Level("wait 1", "press a", "wait 1.9");
        Assert.InRange(next.transform.position.x, -10, -8);
        Assert.False(next.dead);
        Run("wait 0.4");
        Assert.True(next.dead);
    }

    [Fact]
    public void StartTextFlashesItsWordsFromRoundOneAndHidesThem()
    {
        Level("press k", "wait 0.2");
        Assert.False(Active("Words"));

        Run("wait 0.9", "press k", "wait 0.2");
        Assert.Equal("MORE OF ME?", Engine.Find("Words").GetComponent<TMP_Text>().text);
        Engine.Find("StartText").GetComponent<PostProcessVolume>().profile.TryGetSettings(out LensDistortion lens);
        Assert.Equal(-40, lens.intensity.value);
        TMP_FontAsset font = Engine.Find("Words").GetComponent<TMP_Text>().font;
        Run("wait 0.2");
        Assert.NotSame(font, Engine.Find("Words").GetComponent<TMP_Text>().font);

        Run("wait 0.8");
        Assert.False(Active("Words"));
        Assert.Equal(0, lens.intensity.value);
    }

    [Fact]
    public void AGhostReplaysItsKeysAndEndsWhereItDied()
    {
        PlayerMovement body = Level("press d", "wait 0.6", "press space", "wait 0.3", "release d", "wait 0.4", "press k");
        Vector3 died = body.transform.position;

        Run("wait 1.1");
        Assert.False(body.dead);
        Assert.InRange(body.transform.position.x, 0, 0.5f);
        Run("wait 2");
        Assert.True(body.dead);
        Assert.Equal(died.x, body.transform.position.x, 1);
        Assert.Equal(died.y, body.transform.position.y, 1);
    }

    [Fact]
    public void ALeverOpensItsGateForTheRoundAndTheGhostFlipsItAgain()
    {
        PlayerMovement body = Level("press d", "wait 0.3", "release d", "wait 0.2");
        Assert.True(Solid("LeverGate"));
        Assert.Equal("lever_l", Engine.Find("Lever").GetComponent<SpriteRenderer>().sprite.name);
        Run("press e");
        Assert.True(body.dead);
        Assert.False(Solid("LeverGate"));
        Assert.True(Active("LeverGateOpen"));
        Run("wait 0.2");
        Assert.Equal("lever_r", Engine.Find("Lever").GetComponent<SpriteRenderer>().sprite.name);

        Run("wait 0.9");
        Assert.True(Solid("LeverGate"));
        Assert.False(Active("LeverGateOpen"));
        Run("wait 1");
        Assert.False(Solid("LeverGate"));
    }

    [Fact]
    public void ATimedLeverHeldByAGhostOpensItsGateForItsTime()
    {
        Level("press d", "wait 0.7", "release d", "wait 0.2", "press e", "wait 1.1");
        Assert.True(Solid("TimedGate"));
        Run("wait 1.1");
        Assert.False(Solid("TimedGate"));
        Run("wait 1");
        Assert.Equal("timed_half", Engine.Find("TimedLever").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("sound tick", output.ToString());
        Run("wait 1.6");
        Assert.False(Solid("TimedGate"));
        Run("wait 0.3");
        Assert.True(Solid("TimedGate"));
    }

    [Fact]
    public void TheKeyFollowsTheBodyAndOpensItsGateUntilTheNextRound()
    {
        PlayerMovement body = Level("press d", "wait 1.2", "release d", "wait 0.2", "press f", "wait 0.5");
        GameObject key = Engine.Find("Key");
        Assert.Same(key, body.GetComponent<PlayerInteraction>().heldPickupable);
        Run("press d", "wait 0.7", "release d", "wait 0.3");
        Assert.Equal(Engine.Find("ItemSlot").transform.position.x, key.transform.position.x, 1);
        Assert.True(body.transform.position.x < 8, "the locked gate blocks the body");

        Run("press e");
        Assert.True(body.dead);
        Assert.False(Solid("Gate"));
        Assert.False(key.GetComponent<SpriteRenderer>().enabled);

        Run("wait 1.1");
        Assert.True(Solid("Gate"));
        Assert.True(key.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(6, key.transform.position.x, 2);
    }

    [Fact]
    public void WalkingIntoTheBoxPushesItUntilTheNextRound()
    {
        Level("press a", "wait 0.8");
        Transform box = Engine.Find("Box").transform;
        Assert.True(box.position.x < -3);
        Run("release a", "press k", "wait 1.05");
        Assert.Equal(-2.5f, box.position.x, 2);
    }

    [Fact]
    public void InteractingOrPickingUpWithNothingInRangeDoesNothing()
    {
        PlayerMovement body = Level("press e", "press f", "wait 1.1");
        Assert.False(body.dead);
        Assert.Equal(0, Manager.round);
        Assert.Null(body.GetComponent<PlayerInteraction>().heldPickupable);
    }

    [Fact]
    public void MenuButtonsScaleOpenAddressesPlayAndQuit()
    {
        Transform play = Engine.Find("Play").transform;
        Run("hover Play", "wait 0.3");
        Assert.Equal(1.2f, play.localScale.x, 3);
        Run("leave Play", "wait 0.3");
        Assert.Equal(1f, play.localScale.x, 3);
        Run("click Gnomer", "click Ruby");
        Assert.Contains("open https://store.steampowered.com/app/3112030/Gnomer/", output.ToString());
        Assert.Contains("open https://studio-games.example/", output.ToString());

        Run("click Play");
        Assert.True(play.localScale.x > 1.01f, "a click punches the button");
        Run("wait 0.4");
        Assert.Equal("Level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Start();
        Run("click Quit", "wait 0.3");
        Assert.False(Engine.Quit);
        Run("wait 0.1");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void HoldingTabShowsTheLevelCameraAndTheGraves()
    {
        Level("press tab");
        Assert.True(Active("GraveIcon") && Active("LevelCam"));
        Assert.False(Active("PlayerCam"));
        Run("release tab");
        Assert.False(Active("GraveIcon") || Active("LevelCam"));
        Assert.True(Active("PlayerCam"));
    }

    [Fact]
    public void ResetFadesAndLoadsTheLevelAgain()
    {
        Level("press d", "press r");
        GameManager first = Manager;
        Assert.True(first.fadeAnimator.GetBool("FadeIn"));
        Run("wait 0.4");
        Assert.NotSame(first, Manager);
        Assert.Equal(-1, Manager.round);
        Assert.True(Active("PressAnyKey"));
    }

    [Fact]
    public void EscapeAndResumeOpenAndCloseThePauseMenuAndQuitQuits()
    {
        Level("press escape");
        Assert.True(Manager.isPaused && Active("PauseMenu(Clone)"));
        Run("press escape");
        Assert.False(Manager.isPaused || Active("PauseMenu(Clone)"));
        Run("press escape", "click Resume");
        Assert.False(Manager.isPaused || Active("PauseMenu(Clone)"));
        Run("press escape", "click Quit", "wait 0.3");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void PastBodiesOpenTheGatesAndTheNextReachesTheFinish()
    {
        Level("press d", "wait 0.3", "release d", "wait 0.2", "press e", "wait 1.1");
        Run("press d", "wait 0.7", "release d", "wait 0.2", "press e", "wait 1.1");
        Run("press d", "wait 1.2", "release d", "wait 0.2", "press f", "press d", "wait 0.7", "release d", "wait 0.3", "press e", "wait 1.1");
        PlayerMovement body = Manager.currentPlayer;
        Run("press d", "wait 3.5");
        Assert.False(body.gameObject.activeSelf);
        Assert.False(Active("Timer"));
        Assert.Equal(body.color, Engine.Find("FinishAnimation").GetComponent<SpriteRenderer>().color);
        float move = body.move;
        Run("press a");
        Assert.Equal(move, body.move);
        Run("wait 2");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
