/*
 * Plays the game through Program.Command, as a typed session would, and reads the outcome back
 * from active objects via GameObject.Find, from the FishingController's fields and from
 * Engine.objects. Each test begins with Program.Start, which drops the previous scene's objects.
 * Time.time, Input and the rest of the engine are static and shared, so parallel runs are turned
 * off below. The helpers build on each other: Opened plays to the end of the opening, Walking also
 * opens and shuts the FishDex, Bite casts and waits for a bite, and Catch stops the arrow inside
 * the zone.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played through the start's scenes with the keys, the axis and the clicks a player gives.
public class GameTests
{
    /// <summary>
    /// The current scene's controller, set by Opened or by the test itself.
    /// </summary>
    private FishingController game;

    private void Do(params string[] commands)
    {
        foreach (string command in commands) {
            Program.Command(command);
        }
    }

    // What the active object of that name shows; null when it is not on screen.
    private static string Text(string name)
    {
        return GameObject.Find(name)?.GetComponent<TMP_Text>().text;
    }

    private static string SpriteOf(string name)
    {
        // Throws when no active object has that name. Gives null when the renderer has no sprite.
        return GameObject.Find(name).GetComponent<SpriteRenderer>().sprite?.name;
    }

    private static float X(string name)
    {
        return GameObject.Find(name).transform.position.x;
    }

    /// <summary>
    /// Bar is at x 0, so this world x equals the arrow's local x under Bar.
    /// </summary>
    private float Arrow => game.arrow.transform.position.x;

    /// <summary>
    /// Each pass is one "wait 0.02", which is one frame. The 1000-pass cap is about 20 s of game
    /// time, after which the assert fails instead of looping forever.
    /// </summary>
    private static void Until(Func<bool> done)
    {
        for (int frame = 0; frame < 1000 && !done(); frame++) {
            Program.Command("wait 0.02");
        }
        Assert.True(done());
    }

    // From the menu through the opening, with "Press F to start fishing" on screen.
    private void Opened()
    {
        Program.Start();
        Do("click Start Game", "wait 6");
        game = GameObject.Find("FishingController").GetComponent<FishingController>();
    }

    private void Walking()
    {
        Opened();
        Do("click FishDex", "escape");
        Assert.Equal(State.Walking, game.state);
    }

    private void Bite()
    {
        Do("f");
        Until(() => game.state == State.FishOnLine);
    }

    private Fish Catch()
    {
        Bite();
        // The loss test waits for x below 2.5 or above 4.3, so the two tests stay clear of the
        // band around the zone's edges.
        Until(() => Arrow > 2.8f && Arrow < 4f);
        Do("e");
        return game.currentFish;
    }

    [Fact]
    public void StartGameLoadsTheSampleScene()
    {
        Program.Start();
        Do("click Start Game");
        Assert.NotNull(GameObject.Find("FishingController"));
        Assert.Null(GameObject.Find("Quit"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        StringWriter screen = new StringWriter();
        // Main stops after Quit, so "click Start Game" is never read and the Fisherman never
        // reaches the printed screens. The menu screen still shows Quit.
        Console.SetIn(new StringReader("click Quit\nclick Start Game\n"));
        Console.SetOut(screen);
        Program.Main();
        Assert.Contains("Quit", screen.ToString());
        Assert.DoesNotContain("Fisherman", screen.ToString());
    }

    [Fact]
    public void TheOpeningPlaysThenTheFishermanSpeaks()
    {
        Program.Start();
        Do("click Start Game");
        game = GameObject.Find("FishingController").GetComponent<FishingController>();
        // Each of the eleven lines must appear in turn, with the voice playing and the UI layer
        // still hidden.
        Assert.Equal(11, game.data.openingText.Count);
        Assert.Contains("I've bided my time, perfecting my skills", game.data.openingText);
        foreach (string line in game.data.openingText) {
            Until(() => Text("Speech Text") == line);
            Assert.True(game.voice.isPlaying);
            Assert.Null(GameObject.Find("UI Layer"));
        }
        Until(() => Text("Description") == "Press F to start fishing");
        Assert.True(game.narrativeAnimation.GetBool("Start"));
        Assert.False(game.voice.isPlaying);
        // The first bubble after the opening comes 8 to 12 s after the prompt appears.
        float end = Time.time;
        Until(() => Text("Speech Text") != null);
        Assert.InRange(Time.time - end, 8f, 12f);
        Assert.Contains(Text("Speech Text"), game.data.speechBubbles);
        Do("right 0.4");
        // After 0.4 s of walking right, the text still sits 0.25 to the right of the fisherman, to
        // three decimal places.
        Assert.Equal(X("Fisherman") + 0.25f, X("Speech Text"), 3);
        // Counting the 0.4 s walk, the bubble is still up about 4.8 s after it appeared and gone
        // by about 5.1 s.
        Do("wait 4.4");
        Assert.NotNull(Text("Speech Text"));
        Do("wait 0.3");
        Assert.Null(Text("Speech Text"));
    }

    [Fact]
    public void TheFishermanWalksToTheFishingSpotAndTheShop()
    {
        Walking();
        Animator animator = game.fisherman.GetComponent<Animator>();
        // 0.8 s right takes the fisherman past x 3, to the fishing spot. 1.6 s left then takes him
        // past x -3, to the shop.
        Do("right 0.8");
        Assert.True(X("Fisherman") > 3f);
        Assert.True(animator.GetBool("IsWalking"));
        Assert.Equal(1f, animator.GetFloat("Direction"));
        Assert.Equal("Press F to start fishing again", Text("Description"));
        Do("left 1.6");
        Assert.True(X("Fisherman") < -3f);
        Assert.Equal(-1f, animator.GetFloat("Direction"));
        Assert.Equal("The next rod, Okayish Rod. Cost: 50 come back when you have the money!", Text("Description"));
        Do("wait 0.1");
        Assert.False(animator.GetBool("IsWalking"));
    }

    [Fact]
    public void TheFishermanStandsStillWhileFishingOrInAMenu()
    {
        Opened();
        // Fishing, the FishDex and the store menu each hold the fisherman at x 0 while the axis is
        // held.
        Do("f", "right 1");
        Assert.Equal(0f, X("Fisherman"));
        Until(() => game.state == State.Walking);
        Do("click FishDex", "right 1");
        Assert.Equal(0f, X("Fisherman"));
        Do("escape", "click Shop", "left 1");
        Assert.Equal(0f, X("Fisherman"));
    }

    [Fact]
    public void CatchingAFish()
    {
        Opened();
        Do("f");
        Assert.Equal("Waiting for a fish...", Text("Description"));
        float cast = Time.time;
        Until(() => game.state == State.FishOnLine);
        // The bite comes 3.9 to 5.1 s after F.
        Assert.InRange(Time.time - cast, 3.9f, 5.1f);
        // One more frame so the description and timer show the bite.
        Do("wait 0.02");
        Assert.StartsWith("You've Got a Bite!", Text("Description"));
        Assert.Matches("^You have [0-9] seconds remaining.$", Text("Timer"));
        Until(() => Arrow > 2.8f && Arrow < 4f);
        Do("e");
        Fish fish = game.currentFish;
        Assert.Equal("You got a " + fish.name + "!", Text("Fish Name"));
        Assert.Equal(fish.description, Text("Fish Description"));
        Assert.Equal(fish.image, SpriteOf("Fish Image"));
        // Money started at 0, so it now equals the sell price.
        Assert.Equal(fish.sell.ToString(), Text("Money"));
        Assert.Equal(new[] { fish.id }, game.collectedFish);
        Do("escape");
        Assert.Null(GameObject.Find("Fish Display"));
        Assert.Equal(State.Walking, game.state);
    }

    [Fact]
    public void CatchesNeverExceedTheRodLevel()
    {
        Opened();
        // First walks to the fishing spot. With the first rod, each of twelve catches is level 1.
        Do("right 0.8");
        for (int i = 0; i < 12; i++) {
            Assert.Equal(1, Catch().level);
            Do("escape");
        }
    }

    [Fact]
    public void MissingTheZoneOrTheTimeLosesTheFish()
    {
        Opened();
        Bite();
        Until(() => Arrow < 2.5f || Arrow > 4.3f);
        Do("e");
        Assert.Equal(State.Walking, game.state);
        Do("right 0.8");
        Bite();
        // The bite's time runs out. Neither loss pays or records anything.
        Do("wait 5.1");
        Assert.Equal("Press F to start fishing again", Text("Description"));
        Assert.Null(GameObject.Find("Fish Display"));
        Assert.Equal(0, game.money);
        Assert.Empty(game.collectedFish);
    }

    [Fact]
    public void TheWharfShopSellsTheRodsThenTheSecret()
    {
        Walking();
        Do("left 0.8", "f");
        Assert.Equal(0, game.currentRodIndex);
        Assert.Equal("The next rod, Okayish Rod. Cost: 50 come back when you have the money!", Text("Description"));
        // 60 buys the 50 rod, leaving 10. Then 10 + 190 = 200 buys the 200 rod, leaving 0.
        game.AddMoney(60);
        Do("wait 0.02");
        Assert.Equal("Press F to buy the next rod, Okayish Rod. Cost: 50", Text("Description"));
        Do("f");
        Assert.Equal(1, game.currentRodIndex);
        Assert.Equal(10, game.money);
        game.AddMoney(190);
        Do("f", "f");
        Assert.Equal(2, game.currentRodIndex);
        Assert.Equal("Secret. Cost: 2000", Text("Description"));
        Assert.Equal(0, game.money);
        game.AddMoney(2000);
        Do("wait 0.02");
        Assert.Equal("Press F to buy the secret. Cost: 2000", Text("Description"));
        Do("f");
        Assert.Equal("I'm the fish that killed your family.", Text("Description"));
        Assert.Equal(0, game.money);
    }

    [Fact]
    public void TheStoreMenuSellsTheNextRod()
    {
        Walking();
        Do("click Shop");
        Assert.Equal("Best supplies on this wharf", Text("Store Text"));
        Assert.Equal("Okayish Rod", Text("Next Rod"));
        Assert.Equal("Cost: 50", Text("Next Rod Cost"));
        // With no money, the rod stays at index 0.
        Do("click Buy");
        Assert.StartsWith("Hey, you're too poor for that man!", Text("Store Text"));
        Assert.Equal(0, game.currentRodIndex);
        game.AddMoney(50);
        Do("click Buy");
        Assert.Equal(1, game.currentRodIndex);
        Assert.Equal(0, game.money);
        Assert.Null(GameObject.Find("Store Menu"));
        Do("click Shop");
        Assert.Equal("Bestest Rod", Text("Next Rod"));
        Assert.Equal("Cost: 200", Text("Next Rod Cost"));
        Do("escape");
        Assert.Null(GameObject.Find("Store Menu"));
        game.AddMoney(200);
        Do("click Shop", "click Buy", "click Shop");
        Assert.StartsWith("Hey, I've got a special secret", Text("Next Rod"));
        Assert.Equal("Cost: 1000", Text("Next Rod Cost"));
        // No rod is left to buy: Buy does nothing.
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        Do("click Buy");
        Console.SetError(error);
        Assert.Equal("", log.ToString());
        Assert.Equal(2, game.currentRodIndex);
    }

    [Fact]
    public void TheFishDexShowsFourFishAPage()
    {
        Opened();
        Fish caught = Catch();
        Do("escape", "click FishDex");
        Assert.Equal("This is the FishDex, where you display your fish after you murder them", Text("FishDex Text"));
        for (int i = 1; i <= 4; i++) {
            Fish fish = game.data.fish[i - 1];
            Assert.Equal(fish.name, Text("Fish " + i));
            // Uncaught fish show their image name with "_fill" appended. Only the caught one shows
            // the plain image.
            Assert.Equal(fish == caught ? fish.image : fish.image + "_fill", SpriteOf("Fish " + i));
        }
        Do("click Fish 4");
        Assert.Equal("You have not caught this slippery fish.", Text("FishDex Text"));
        // Takes the caught fish's id as its slot number on page 0, where slot i shows fish[i - 1].
        Do("click Fish " + caught.id);
        Assert.Equal(caught.name, Text("CloseUp Name"));
        Assert.Equal(caught.description, Text("CloseUp Description"));
        Assert.Equal(caught.image, SpriteOf("CloseUp Image"));
        Assert.Null(GameObject.Find("Fish 1"));
        Do("escape", "click Next Page");
        Assert.Equal("Trumpet fish", Text("Fish 1"));
        // Page 2 holds one fish; the other three slots have empty text and no sprite. Three
        // Previous Page clicks from page 2 stop at 0.
        Do("click Next Page", "click Next Page");
        Assert.Equal(2, game.page);
        Assert.Equal("Placeholder Fish", Text("Fish 1"));
        Assert.Equal(new[] { "", "", "" }, new[] { 2, 3, 4 }.Select(i => Text("Fish " + i)));
        Assert.Null(SpriteOf("Fish 4"));
        Do("click Previous Page", "click Previous Page", "click Previous Page");
        Assert.Equal(0, game.page);
        Assert.Equal("Sword Fish", Text("Fish 1"));
        Do("click Exit");
        Assert.Null(GameObject.Find("FishDex Menu"));
        Do("click FishDex", "escape");
        Assert.Equal(State.Walking, game.state);
    }

    [Fact]
    public void CloudsDriftLeftAndGo()
    {
        Program.Start();
        Do("click Start Game", "wait 0.1");
        // 0.1 s into the scene, the first clone is near x 9.8, just left of the spawner at x 10.
        GameObject first = GameObject.Find("Cloud(Clone)");
        Assert.Equal(9.8f, first.transform.position.x, 1);
        Assert.InRange(first.transform.position.y, 3f, 5f);
        Assert.Contains(first.GetComponent<SpriteRenderer>().sprite.name, new[] { "Cloud1", "Cloud2" });
        // 11 s later the first clone has been destroyed and three clones are present.
        Do("wait 11");
        Assert.DoesNotContain(first, Engine.objects);
        Assert.Equal(3, Engine.objects.Count(o => o.name == "Cloud(Clone)"));
    }
}
