/*
 * Plays the scripts through Host's commands, as a player would type them, and checks the static
 * counts, panels, effects and time scale they leave behind. Start begins a fresh run at the menu
 * with every command given. Play then feeds more commands to that same scene one at a time, each
 * running its frames and printing the state. Items, Status and Labels read the six counts, six
 * button statuses and six label texts in slot order, so slot n is at index n - 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts' counts are static, as in the game, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scripts through example/'s scenes and commands, as a player types them.
public class GameTests
{
    // Starts the program afresh at the menu and plays these commands.
    static void Start(params string[] commands)
    {
        // Run reads the joined lines one by one and stops early if a command quits the game.
        Host.Run(new StringReader(string.Join("\n", commands)));
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Command(command);
        }
    }

    static int[] Items() => new[] { InventorySystem.item1, InventorySystem.item2, InventorySystem.item3, InventorySystem.item4, InventorySystem.item5, InventorySystem.item6 };

    static int[] Status() => new[] { UICode.btn1Status, UICode.btn2Status, UICode.btn3Status, UICode.btn4Status, UICode.btn5Status, UICode.btn6Status };

    static string Labels()
    {
        var inventory = Host.inventory;
        return string.Join(" ", new[] { inventory.item1Txt, inventory.item2Txt, inventory.item3Txt, inventory.item4Txt, inventory.item5Txt, inventory.item6Txt }.Select(t => t.text));
    }

    [Fact]
    public void GameStartResetsTheGameAndReturnMenuLeavesIt()
    {
        // itemBtn1 at BrokenPipe is the wrong item and freezes time. A scene change only happens
        // at the end of a frame, and frame 1 then plays once in the new game. The clicked battery
        // and the spent item no longer count: there is one of each item and none of item 5, the
        // battery count.
        Start("button gameStart", "click Battery", "enter BrokenPipe", "button itemBtn1", "button returnMenu", "button gameStart", "frame 1");
        var ui = Host.ui;
        Assert.Equal(1, Host.scene);
        Assert.Equal("1 1 1 1 0 1", Labels());
        Assert.Equal(0, UICode.currentStage);
        Assert.Equal(new int[6], Status());
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain(new[] { ui.Smoke1, ui.Smoke2, ui.WaterFlow1 }, e => e.isPlaying);
        Assert.DoesNotContain(new[] { ui.powerSupplyPnl, ui.powerSwitchPnl, ui.waterSupplyPnl, ui.brokenPipePnl, ui.brokenPipePnl2, ui.brokenPipePnl3 }, p => p.activeSelf);
        Play("button returnMenu");
        Assert.Equal(0, Host.scene);
    }

    [Fact]
    public void CreditsOpenAndClose()
    {
        Start("button openCredits");
        Assert.True(Host.ui.creditsPnl.activeSelf);
        Play("button closeCredits");
        Assert.False(Host.ui.creditsPnl.activeSelf);
    }

    [Fact]
    public void ExitGameEndsTheProgram()
    {
        // exitGame ends Run, so the gameStart after it is never read and the menu stays loaded.
        Start("button exitGame", "button gameStart");
        Assert.Equal(0, Host.scene);
    }

    [Fact]
    public void KeysFaceAnimateAndMoveThePlayerUnlessTimeIsFrozen()
    {
        Start("button gameStart", "press D");
        var player = Host.player;
        var footsteps = player.GetComponent<AudioSource>();
        // The press's own frame already sets the x scale to -1 and starts the side animation and
        // the footsteps.
        Assert.Equal(-1, player.transform.localScale.x);
        Assert.True(player.animator.bools["MoveSide"]);
        Assert.True(footsteps.isPlaying);
        Play("frame 10");
        // Each frame with D held moves 0.2: the press frame and ten more make 11 frames, so x is
        // 2.2.
        Assert.Equal(2.2f, player.transform.position.x, 3);
        Play("release D");
        Assert.False(footsteps.isPlaying);
        Assert.False(player.animator.bools["MoveSide"]);
        Play("press A");
        Assert.Equal(1, player.transform.localScale.x);
        // release D runs a frame without moving, and press A's single frame moves back 0.2, to 2.
        Assert.Equal(2f, player.transform.position.x, 3);
        Play("release A", "press W");
        Assert.True(player.animator.bools["MoveUp"]);
        Play("release W", "press S");
        Assert.True(player.animator.bools["MoveDown"]);
        Play("release S", "button pauseGame", "press Right", "frame 5");
        // W and S each move one frame, up 0.2 and back down. Once paused, deltaTime is 0, so five
        // frames with Right held move nothing.
        Assert.Equal(2f, player.transform.position.x, 3);
        Assert.Equal(0f, player.transform.position.y, 3);
    }

    [Fact]
    public void ClickingABatteryCollectsIt()
    {
        Start("button gameStart", "click Battery", "click Battery");
        Assert.Equal(2, InventorySystem.item5);
        Assert.Equal("2", Host.inventory.item5Txt.text);
        // Each click collects one battery and removes it from the scene, leaving 3 of the 5.
        Assert.Equal(3, SceneManager.objects.Count(o => o.name == "Battery"));
    }

    [Fact]
    public void EachPointOpensOnEnteringWhenItsRuleAllowsAndClosesOnLeaving()
    {
        Start("button gameStart");
        var ui = Host.ui;
        // Entering sets the point's stage and shows its panel only when the stage is not 0.
        // Leaving always resets the stage to 0 and hides the panel.
        void Visit(string point, int stage, GameObject panel)
        {
            Play("enter " + point);
            Assert.Equal(stage, UICode.currentStage);
            Assert.Equal(stage != 0, panel.activeSelf);
            Play("exit " + point);
            Assert.Equal(0, UICode.currentStage);
            Assert.False(panel.activeSelf);
        }
        // The pipes open with nothing done first, while the water supply and the power switch stay
        // shut.
        Visit("BrokenPipe", 4, ui.brokenPipePnl);
        Visit("BrokenPipe2", 5, ui.brokenPipePnl2);
        Visit("BrokenPipe3", 6, ui.brokenPipePnl3);
        Visit("EnterWaterSupply", 0, ui.waterSupplyPnl);
        Visit("EnterPowerSwitch", 0, ui.powerSwitchPnl);
        Play("click Battery", "click Battery");
        // With two batteries held, the power supply opens as stage 1.
        Visit("EnterPowerSupply", 1, ui.powerSupplyPnl);
        Play("enter EnterPowerSupply", "button itemBtn5", "exit EnterPowerSupply");
        // After one battery is applied the power switch stays shut; after the second it opens as
        // stage 2.
        Visit("EnterPowerSwitch", 0, ui.powerSwitchPnl);
        Play("enter EnterPowerSupply", "button itemBtn5", "exit EnterPowerSupply");
        Visit("EnterPowerSwitch", 2, ui.powerSwitchPnl);
        Play("enter BrokenPipe", "button itemBtn4", "exit BrokenPipe");
        // Item 4 is spent at BrokenPipe before this visit, and the water supply then opens as
        // stage 3.
        Visit("EnterWaterSupply", 3, ui.waterSupplyPnl);
    }

    [Theory]
    [InlineData(5, "EnterPowerSupply", "click Battery")]
    [InlineData(4, "EnterPowerSwitch", "click Battery", "enter EnterPowerSupply", "button itemBtn5", "exit EnterPowerSupply", "frame 12")]
    [InlineData(6, "EnterWaterSupply", "click Battery", "enter EnterPowerSupply", "button itemBtn5", "exit EnterPowerSupply",
        "enter EnterPowerSwitch", "button itemBtn4", "exit EnterPowerSwitch", "frame 12")]
    [InlineData(2, "BrokenPipe")]
    [InlineData(1, "BrokenPipe2")]
    [InlineData(3, "BrokenPipe3")]
    public void EachPointIsFixedWithItsItem(int item, string point, params string[] before)
    {
        // Each case plays its own steps first: a battery to hold, and for later points the earlier
        // fixes, followed by 12 frames so the earlier fix's spark Invoke has run before this one
        // is timed.
        Start(before.Prepend("button gameStart").ToArray());
        var pointObject = SceneManager.objects.First(o => o.name == point);
        var spark = Host.player.sparkEffect;
        // Taken before the fix so the one item spent can be checked.
        int held = Items()[item - 1];
        Play("enter " + point, "button itemBtn" + item);
        Assert.Equal(1, Status()[item - 1]);
        Assert.Equal(held - 1, Items()[item - 1]);
        Assert.True(spark.activeSelf);
        // The button's frame and 9 more make 1.0 s of game time with the spark still shown. After
        // 3 more frames, at 1.3 s, it is gone.
        Play("frame 9");
        Assert.True(spark.activeSelf);
        Play("frame 3");
        Assert.False(spark.activeSelf);
        // Fixed pipes have their point object hidden; the other points stay shown.
        Assert.Equal(point.StartsWith("BrokenPipe"), !pointObject.activeSelf);
        // Only the water supply's item, 6, starts WaterFlow1.
        Assert.Equal(item == 6, Host.ui.WaterFlow1.isPlaying);
    }

    [Fact]
    public void SmokeRisesFromTheThirdAndFifthBatteryApplied()
    {
        // Five batteries are held and the power supply is open, so each press applies one.
        Start("button gameStart", "click Battery", "click Battery", "click Battery", "click Battery", "click Battery", "enter EnterPowerSupply");
        for (int battery = 1; battery <= 5; battery++)
        {
            Play("button itemBtn5");
            Assert.Equal(battery >= 3, Host.ui.Smoke1.isPlaying);
            Assert.Equal(battery >= 5, Host.ui.Smoke2.isPlaying);
        }
    }

    [Fact]
    public void AWrongItemIsSpentAndFreezesTimeButNoneHeldOrNoStageChangesNothing()
    {
        // itemBtn1 before any point, and itemBtn5 at BrokenPipe with no battery held, both leave
        // the counts, panels and time as they were.
        Start("button gameStart", "button itemBtn1", "enter BrokenPipe", "button itemBtn5");
        Assert.Equal(new[] { 1, 1, 1, 1, 0, 1 }, Items());
        Assert.False(Host.ui.tryAgainPnl.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // At BrokenPipe, whose item is 2, item 1 is spent as a wrong item: the try-again panel
        // shows and time stops.
        Play("button itemBtn1");
        Assert.Equal(new[] { 0, 1, 1, 1, 0, 1 }, Items());
        Assert.True(Host.ui.tryAgainPnl.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TryAgainReloadsTheGameReset()
    {
        // The game scene is rebuilt at the end of tryAgain's frame, and frame 1 runs in the new
        // one, which has all five batteries again.
        Start("button gameStart", "click Battery", "enter BrokenPipe", "button itemBtn1", "button tryAgain", "frame 1");
        Assert.Equal("1 1 1 1 0 1", Labels());
        Assert.Equal(0, UICode.currentStage);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Host.ui.tryAgainPnl.activeSelf);
        Assert.Equal(5, SceneManager.objects.Count(o => o.name == "Battery"));
    }

    [Fact]
    public void PauseResumeAndContinueSetTimeAndPanels()
    {
        Start("button gameStart", "button pauseGame");
        Assert.True(Host.ui.pausePnl.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Play("button resumeGame");
        Assert.False(Host.ui.pausePnl.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // reviveWasteland from the pause hides the success panel and restores a timeScale of 1.
        Play("button pauseGame", "button reviveWasteland");
        Assert.False(Host.ui.successPnl.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ThePanelOfEachSpentItemIsHidden()
    {
        // Each item is the right one for its pipe, and no exit is sent in between.
        Start("button gameStart", "enter BrokenPipe2", "button itemBtn1", "enter BrokenPipe", "button itemBtn2");
        Assert.False(Host.ui.brokenPipePnl.activeSelf);
        Assert.False(Host.ui.brokenPipePnl2.activeSelf);
    }

    [Fact]
    public void FixingAllSixPointsRevivesTheLand()
    {
        Start("button gameStart", "click Battery", "enter EnterPowerSupply", "button itemBtn5", "exit EnterPowerSupply",
            "enter EnterPowerSwitch", "button itemBtn4", "exit EnterPowerSwitch", "enter EnterWaterSupply", "button itemBtn6", "exit EnterWaterSupply",
            "enter BrokenPipe", "button itemBtn2", "enter BrokenPipe2", "button itemBtn1", "enter BrokenPipe3");
        var ui = Host.ui;
        // Five of the six fixes are done, and the wall is still shown.
        Assert.True(ui.Wall.activeSelf);
        // Item 3 at BrokenPipe3 makes the sixth fix.
        Play("button itemBtn3");
        Assert.DoesNotContain(new[] { ui.brokenPipe, ui.brokenPipe2, ui.brokenPipe3, ui.Wall, ui.oldTree }, o => o.activeSelf);
        Assert.True(ui.waterSpawn.activeSelf);
        Assert.True(ui.nature.activeSelf);
        Assert.Equal(Color.green, ui.tilemapColor.GetComponent<Renderer>().material.colors["_Color"]);
    }
}
