/*
 * xUnit tests that each start from a fresh scene. SceneTest resets the static Engine, seeds Random
 * with 16 so the random draws repeat, calls Game.Build and runs one zero-length frame for Awake
 * and Start. The tests then run frames with Run and give commands directly or through the input
 * field. They spawn prefab copies at the hero's height and check positions to within 0.01. Because
 * the engine state is static, parallel test runs are turned off for the assembly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Windows.Speech;
using Xunit;
using static Room.WallType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest() => Load();

    protected static void Load()
    {
        // Reset comes first because the scene, coroutines, recognisers and clock are static and
        // would otherwise carry over from the previous test.
        Engine.Reset();
        Random.InitState(16);
        Game.Build();
        Engine.Frame(0);
    }

    protected static T Find<T>() => Object.FindObjectsOfType<T>()[0];

    protected static Character Hero() => GameObject.FindWithTag("Player").GetComponent<Character>();

    /// <summary>
    /// Height 7 matches the hero's, so distances to it depend on x and z only. The copy joins the
    /// scene at once, so FindObjectsOfType and attacks see it before its Awake and Start in the
    /// next frame.
    /// </summary>
    protected static T Spawn<T>(GameObject prefab, float x, float z) => Object.Instantiate(prefab, new Vector3(x, 7, z), Quaternion.identity).GetComponent<T>();

    protected static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Frame(1f / 60);
        }
    }

    protected static void Near(Vector3 actual, float x, float y, float z)
    {
        Assert.True(Vector3.Distance(new Vector3(x, y, z), actual) < 0.01f);
    }
}

public class MapTests : SceneTest
{
    static readonly FieldInfo MapField = typeof(GenerateMap).GetField("map", BindingFlags.Instance | BindingFlags.NonPublic);

    [Fact]
    public void StartGeneratesAJoinedWalledMapAndPlacesTheFighters()
    {
        GenerateMap generator = Find<GenerateMap>();
        Room[] map = (Room[])MapField.GetValue(generator);
        Assert.Equal(10, map.Select(r => r.pos).Distinct().Count());
        Assert.Equal(Vector2.zero, map[0].pos);
        Assert.True(Vector2.Distance(Assert.Single(map, r => r.assets == generator.endRoomAsset).pos, Vector2.zero) > 2);
        List<Vector3> walls = Engine.scene.Where(g => g.name == "Wall(Clone)").Select(g => g.transform.position).ToList();
        foreach (Room room in map)
        {
            for (int side = 0; side < 4; side++)
            {
                Vector2 beyond = room.pos + GenerateMap.Direction[side];
                if (room.open[side] == Door)
                {
                    // side ^ 1 swaps 0 with 1 and 2 with 3, which is the opposite side in the up,
                    // down, left, right order, so each door must face a door in exactly one room
                    // beyond it.
                    Assert.Equal(Door, map.Single(r => r.pos == beyond).open[side ^ 1]);
                }
                else
                {
                    // A tile sits at pos × 10 and its wall 5 further along the side, which works
                    // out to (pos + beyond) × 5; for pos (1, 0) and beyond (2, 0) that is (15, 0,
                    // 0). Removing each matched wall and then requiring an empty list rules out
                    // stray walls.
                    Assert.True(walls.Remove(new Vector3(room.pos.x + beyond.x, 0, room.pos.y + beyond.y) * 5));
                }
            }
        }
        Assert.Empty(walls);

        Character hero = Hero();
        Assert.Equal(new Vector3(0, 7, 0), hero.transform.position);
        Assert.Equal(10, hero.tileSize);
        Assert.All(Object.FindObjectsOfType<Character>().Where(c => c != hero).Concat<Component>(Object.FindObjectsOfType<Potions>()),
            c => Assert.True(Vector3.Distance(c.transform.position, hero.transform.position) > 10));
        Assert.Same(hero, Assert.Single(Object.FindObjectsOfType<Character>(), c => c.player != null).player);
    }

    [Fact]
    public void ABoxedInMapStopsGrowingWithNoRoomOverlappingAnotherOrPastTheLimits()
    {
        GenerateMap generator = Find<GenerateMap>();
        generator.size = 12;
        generator.limitX = 1;
        generator.limitY = 1;
        MapField.SetValue(generator, new Room[12]);
        generator.Generate();
        Room[] map = (Room[])MapField.GetValue(generator);
        // size is read after Generate: limits of 1 allow only nine positions, so 12 distinct ones
        // could not pass.
        Assert.Equal(generator.size, map.Select(r => r.pos).Distinct().Count());
        Assert.All(map, r => Assert.True(System.Math.Abs(r.pos.x) <= 1 && System.Math.Abs(r.pos.y) <= 1));
    }
}

public class CommandTests : SceneTest
{
    static void Say(string command) => Find<CommandReader>().ProcessCommand(Inputs.keyDico[command], command);

    static void Type(string text)
    {
        Find<InputField>().text = text;
        Input.Press(KeyCode.Return);
        Run(1);
    }

    [Fact]
    public void TypedWordsAndEnterMoveAndTurnTheHero()
    {
        Character hero = Hero();
        Type("walk");
        Type(" left ");
        // One second of walking reaches z 10. " left " is trimmed and turns the hero to -x, and
        // the walk then carries it 10 along x.
        Near(hero.transform.position, -10, 7, 10);
        Assert.Equal(string.Empty, Find<InputField>().text);
        Say("stop");
        Type("fly");
        Near(hero.transform.position, -10, 7, 10);
        Near(hero.transform.forward, -1, 0, 0);
    }

    [Fact]
    public void SpokenWordsMoveTheHeroUntilQuit()
    {
        Character hero = Hero();
        // Starting and then destroying a copy of the console object must leave the original's
        // speech input working, as the later Hear calls show.
        GameObject copy = Object.Instantiate(Find<SpeechToText>().gameObject, default, default);
        Engine.Frame(0);
        Object.Destroy(copy);
        KeywordRecognizer.Hear("walk");
        KeywordRecognizer.Hear("left");
        Run(1);
        Say("stop");
        Engine.Quit();
        KeywordRecognizer.Hear("run");
        Run(1);
        Near(hero.transform.position, -10, 7, 0);
    }

    [Fact]
    public void InputsHoldsEachWordUnderItsCommandAndThrowsOnAWordListedTwice()
    {
        string[] words = { "walk", "turn around", "back", "left", "right", "attack", "use", "get", "run", "stop", "dance" };
        Load();
        Assert.Equal(words.Length, Inputs.keyDico.Count);
        for (int i = 0; i < words.Length; i++)
        {
            Assert.Equal((PlayerCommand)i, Inputs.keyDico[words[i]]);
        }
        Inputs twice = new GameObject("Twice").AddComponent<Inputs>();
        twice.walk = new[] { "go" };
        twice.turnAround = new[] { "go" };
        // The repeated word is expected to throw during this frame's Awake or Start. Send's
        // DoNotWrapExceptions lets it arrive as ArgumentException rather than
        // TargetInvocationException.
        Assert.Throws<System.ArgumentException>(() => Engine.Frame(0));
    }

    [Fact]
    public void TheHeroMovesTurnsAndDances()
    {
        Character hero = Hero();
        Say("run");
        Run(1);
        Say("back");
        Run(1);
        Near(hero.transform.position, 0, 7, 10);
        Say("right");
        // Turns apply at once, with no frame: +90° about y takes forward (0, 0, 1) to (1, 0, 0).
        Near(hero.transform.forward, 1, 0, 0);
        Say("turn around");
        Say("dance");
        Run(0.25f);
        // Turning around gives (-1, 0, 0); then 15 frames of dancing at 6° each add 90°, ending at
        // (0, 0, 1).
        Near(hero.transform.forward, 0, 0, 1);
        Say("walk");
        Run(1);
        Near(hero.transform.position, 0, 7, 20);
        Near(hero.transform.forward, 0, 0, 1);
    }

    [Fact]
    public void AnAttackHurtsCharactersWithinATileAndKillsAGoblin()
    {
        GenerateMap generator = Find<GenerateMap>();
        Character goblin = Spawn<Character>(generator.enemyGoblin, 0, 10);
        Character near = Spawn<Character>(generator.enemyBoulder, 5, 0);
        Character far = Spawn<Character>(generator.enemyBoulder, 0, -11);
        Say("attack");
        Assert.True(goblin == null);
        // The goblin at exactly one tile (10) dies with its 1 pv, the boulder at 5 drops to 1, the
        // boulder at 11 keeps 2, and the attacker is not hit.
        Assert.Equal(new[] { 1, 2, 5 }, new[] { near.pv, far.pv, Hero().pv });
    }

    [Fact]
    public void GetThenUseHealsTwoCappedAtPvMax()
    {
        Character hero = Hero();
        GameObject prefab = Find<GenerateMap>().potion;
        Potions first = Spawn<Potions>(prefab, 0, 4);
        Potions second = Spawn<Potions>(prefab, 4, 0);
        Spawn<Potions>(prefab, 0, 6);
        hero.pv = 1;
        // Using with nothing held does nothing. The first and second potions are both 4 away,
        // within half a tile, so get takes the first in scene order; the potion at 6 is out of
        // reach.
        Say("use");
        Say("get");
        Assert.Same(first, hero.potion);
        Assert.DoesNotContain(first, Object.FindObjectsOfType<Potions>());
        Say("use");
        Assert.Equal(3, hero.pv);
        hero.pv = 4;
        Say("get");
        Assert.Same(second, hero.potion);
        Say("use");
        Say("get");
        // The heal of two is capped at pvMax 5. The last get finds only the potion at 6, which is
        // beyond reach.
        Assert.Equal(5, hero.pv);
        Assert.True(hero.potion == null);
    }

    [Fact]
    public void TheBossHitsTheHeroOnceASecondWithinATile()
    {
        Character hero = Hero();
        Character boss = Spawn<Character>(Find<GenerateMap>().enemyCraptor, 0, 10);
        boss.player = hero;
        Run(2.5f);
        // The boss at one tile hits at once and again after one and two seconds, so three hits
        // take the hero from 5 to 2. At 11 away it no longer hits.
        Assert.Equal(2, hero.pv);
        boss.transform.position = new Vector3(0, 7, 11);
        Run(2);
        Assert.Equal(2, hero.pv);
    }
}

public class SceneJobTests : SceneTest
{
    [Fact]
    public void AGlitchTogglesTheHiddenMinitelFiveTimesOverPointEightSeconds()
    {
        ScreenGlitch glitch = Find<ScreenGlitch>();
        Canvas minitel = glitch.GetComponent<Canvas>();
        Assert.True(minitel.enabled);
        // Starting the list at 0 measures the first group of five toggles from the load.
        List<float> toggles = new List<float> { 0 };
        for (bool was = true; Time.time < 12; was = minitel.enabled)
        {
            Engine.Frame(0.01f);
            if (minitel.enabled != was)
            {
                toggles.Add(Time.time);
            }
        }
        float[] offsets = { 0, .25f, .4f, .7f, .8f };
        for (int g = 0; g + 5 <= toggles.Count; g += 5)
        {
            for (int k = 0; k < 5; k++)
            {
                // Each glitch is five toggles at the listed offsets from its first toggle,
                // allowing 0.01 early and 0.05 late with 0.01 s frames.
                Assert.InRange(toggles[g + k] - toggles[g], offsets[k] - .01f, offsets[k] + .05f);
            }
            if (g >= 5)
            {
                Assert.InRange(toggles[g] - toggles[g - 5], glitch.minSec, glitch.maxSec + .02f);
            }
        }
        Assert.True(toggles.Count >= 10);
    }

    [Fact]
    public void TheHandsStepAlongTheirCircleShiftedByTimeOffset()
    {
        MovingHands hands = Find<MovingHands>();
        // With timeOffset 5 the phase is 0.5. One frame later the expected position adds a second
        // term 0.1 further round, so positions accumulate from frame to frame.
        float phase = hands.timeOffset / 10;
        Near(hands.transform.position, Mathf.Cos(phase), -Mathf.Sin(phase), 0);
        Engine.Frame(1f / 60);
        Near(hands.transform.position, Mathf.Cos(phase) + Mathf.Cos(0.1f + phase), -Mathf.Sin(phase) - Mathf.Sin(0.1f + phase), 0);
    }

    [Fact]
    public void EachRoomTileIsTurnedByZeroNinetyOrOneHundredEightyDegrees()
    {
        Vector3 right = new Vector3(1, 0, 0);
        Vector3[] turned = Object.FindObjectsOfType<GroundRotater>().Select(g => g.transform.rotation * right).ToArray();
        // Each tile's x axis must match a turn of 0, 90 or 180 degrees about z. With seed 16, at
        // least one tile must actually be turned.
        Assert.All(turned, t => Assert.Contains(new[] { 0, 90, 180 }, k => Vector3.Distance(t, Quaternion.Euler(0, 0, k) * right) < 0.01f));
        Assert.Contains(turned, t => Vector3.Distance(t, right) > 0.01f);
    }

    [Fact]
    public void TheDisplayFallsBackToTheMaterialTextureAndPushesItsMeshUnlessCulled()
    {
        UnityUGUIDisplay display = Find<UnityUGUIDisplay>();
        Assert.Same(display.material.mainTexture, display.mainTexture);
        display.texture = new Texture();
        Assert.NotSame(display.material.mainTexture, display.mainTexture);

        CanvasRenderer renderer = display.canvasRenderer;
        renderer.SetMesh(null);
        renderer.cull = true;
        display.Rebuild(CanvasUpdate.PreRender);
        renderer.cull = false;
        display.Rebuild(CanvasUpdate.Layout);
        Assert.Null(renderer.mesh);
        display.Rebuild(CanvasUpdate.PreRender);
        Assert.Same(display.sharedMesh, renderer.mesh);
        renderer.SetMesh(null);
        renderer.cull = true;
        Engine.Frame(0.01f);
        // A full Frame is expected to put sharedMesh back on the renderer, even though cull was
        // set before it.
        Assert.Same(display.sharedMesh, renderer.mesh);
    }
}
