/*
 * Drives the game through the host's entry points: Register in the constructor, LoadScene to build
 * a scene, Engine.Frame to pass time, and Game.Click and Game.Screen to act and read. The stub
 * engine adds a fixed 1/60 s per frame, so 60 frames make one second and 540 make nine. Because
 * choices are dealt at random, the tests find a fitting slot by matching the screen text. Each
 * test loads a scene first, which destroys whatever GameObjects the previous test left in the
 * scene.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The tests share the engine's one scene, so they stay in one class. Only Rock beats Empty.
public class GameTests
{
    public GameTests() => Game.Register();

    static void Frames(int count) => Enumerable.Range(0, count).ToList().ForEach(_ => Engine.Frame());

    static ObjectSpawner StartMatch()
    {
        SceneManager.LoadScene("GameScene");
        // One frame lets every behaviour's Start run, and the tests expect the centre and the
        // choices to be in place after it.
        Engine.Frame();
        return GameObject.Find("Object Manager").GetComponent<ObjectSpawner>();
    }

    /// <summary>
    /// Returns the blue button whose last choice matches the pattern, such as BB_2 for ", BB_2
    /// Rock" with "Rock", or an empty string; the lookahead keeps the object's name out of the
    /// match.
    /// </summary>
    static string BlueSlotShowing(string objects) => Regex.Match(Game.Screen(), $"BB_.(?= ({objects}))").Value;

    [Fact]
    public void PlayAndQuitPunchTheirButtonFirst()
    {
        SceneManager.LoadScene("MainMenu");
        Game.Click("Play");
        Frames(10);
        Assert.NotEqual(1, GameObject.Find("Play").transform.localScale.x);
        Frames(10);
        Assert.Equal("GameScene", Engine.Scene);
        SceneManager.LoadScene("MainMenu");
        Game.Click("Quit");
        Frames(20);
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void TheMatchStartsWithEmptyInTheCentreAndBlueToPlay()
    {
        StartMatch();
        // For bar 9/10 to show, blue's bar must be at least 900 but below 1000 after one frame.
        Assert.Matches(@"centre Empty, .* B to play, bar 9/10, BB_1 \w+, BB_2 \w+, BB_3 \w+$", Game.Screen());
        Assert.NotEmpty(BlueSlotShowing("Rock"));
    }

    [Fact]
    public void ACorrectPickTakesTheCentreAndPassesTheTurn()
    {
        var spawner = StartMatch();
        var (oldCentre, camera) = (spawner.currentObject, Camera.main.transform.position);
        Game.Click(BlueSlotShowing("Rock"));
        Assert.All(spawner.Bars, bar => Assert.Equal(1000, bar.value));
        Frames(38);
        Assert.True(spawner.failedObject == oldCentre && spawner.currentObject.transform.position == new Vector3());
        Assert.Matches(@"centre Rock, .*, R to play, bar 9/10, RB_1 \w+, RB_2 \w+, RB_3 \w+$", Game.Screen());
        Assert.NotEqual(camera, Camera.main.transform.position);
        Frames(30);
        Assert.Equal(camera, Camera.main.transform.position);
    }

    [Fact]
    public void AWrongPickFallsAwayAndCostsALife()
    {
        ObjectSpawner spawner;
        // Redeals until blue holds Paper or Scissors, either of which loses against Empty.
        do spawner = StartMatch();
        while (BlueSlotShowing("Paper|Scissors") == "");
        Game.Click(BlueSlotShowing("Paper|Scissors"));
        Frames(106);
        Assert.Matches(@"hearts R 2 B 1, B to play, bar 6/10, BB_1 \w+, BB_2 \w+, BB_3 \w+$", Game.Screen());
        Assert.Equal("EmptyHeart", GameObject.Find("BH_1").GetComponent<SpriteRenderer>().sprite.name);
        Frames(54);
        Assert.DoesNotContain(spawner.failedObject, GameObject.FindGameObjectsWithTag("Object"));
    }

    [Fact]
    public void AnIdlePlayersEmptyBarCostsALifeAndRefills()
    {
        var spawner = StartMatch();
        Frames(198);
        Assert.True(spawner.Health[1] == 2 && spawner.Bars[1].value == 5);
        Frames(2);
        Assert.True(spawner.Health[1] == 1 && spawner.Bars[1].value > 900);
    }

    [Theory]
    [InlineData(false, "RedWins")]
    [InlineData(true, "BlueWins")]
    public void LosingTheLastLifeShowsTheWinnerAndMenuGoesBack(bool redLoses, string winner)
    {
        StartMatch();
        // For red to lose, blue first picks correctly so that the turn passes to red and red's bar
        // is left to run out.
        if (redLoses) Game.Click(BlueSlotShowing("Rock"));
        Frames(540);
        Assert.Null(GameObject.Find("Canvas"));
        Assert.Equal(winner, GameObject.Find("Win").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0.3f, GameObject.Find("Signboard").transform.position.y);
        Game.Click("Menu");
        Assert.Equal("MainMenu", Engine.Scene);
    }

    [Fact]
    public void ClickingTheIdlePlayersSlotChangesNothing()
    {
        StartMatch();
        var screen = Game.Screen();
        // RB_1 belongs to red while blue is to play.
        Game.Click("RB_1");
        Assert.Equal(screen, Game.Screen());
    }

    [Fact]
    public void TheBackgroundScrollsByItsSpeedEachSecond()
    {
        SceneManager.LoadScene("MainMenu");
        Frames(60);
        // After one second the offset equals _x, which is 0.1, checked to three decimal places.
        Assert.Equal(0.1, GameObject.Find("Background").GetComponent<RawImage>().uvRect.position.x, 3);
    }

    [Fact]
    public void ASlotGivenANewChoiceKeepsOnlyTheNewest()
    {
        var spawner = StartMatch();
        spawner.SpawnRandomObjects(false);
        // After SpawnRandomObjects(false), exactly one blue holder must have its Frame plus two
        // choices; CheckForRepeating(1) must then leave the Frame and only the newer choice.
        var holder = new[] { 1, 2, 3 }.Select(slot => GameObject.Find($"BO_{slot}").transform).Single(holder => holder.childCount == 3);
        var newest = holder.GetChild(2);
        spawner.CheckForRepeating(1);
        Assert.True(holder.childCount == 2 && holder.GetChild(1) == newest);
    }
}
