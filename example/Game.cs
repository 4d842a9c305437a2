/*
 * Builds the scene and plays it from the console. Build gives a map generator its room, wall,
 * fighter and potion prefabs, which stay out of the scene, and adds the console, minitel, hands
 * and display; the tests reuse it. Main runs one zero-length frame for Awake and Start and prints
 * the scene. Then, for each input line, it speaks or types the line, runs one second of frames and
 * prints the hero, minitel and hands.
 */
using System;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Windows.Speech;

/// <summary>
/// Does the scene's and the engine's part: lists the scene after its first frame, then types (or,
/// with --voice, says) each line of input and runs a second of frames. A number seeds Random.
/// </summary>
public static class Game
{
    public static void Main(string[] args)
    {
        // Every other argument must be an integer, or int.Parse throws; with several seeds, the
        // last one wins.
        foreach (string seed in args.Where(a => a != "--voice"))
        {
            UnityEngine.Random.InitState(int.Parse(seed));
        }
        Build();
        Engine.Frame(0);
        Engine.scene.ForEach(o => Console.WriteLine(o.name + " " + o.transform.position));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (args.Contains("--voice"))
            {
                KeywordRecognizer.Hear(line);
            }
            else
            {
                Find<InputField>().text = line;
                // Each Frame clears pressed keys, so only the first of the sixty frames below sees
                // this Enter.
                Input.Press(KeyCode.Return);
            }
            for (int i = 0; i < 60; i++)
            {
                Engine.Frame(1f / 60);
            }
            // Destroy removes a dead hero from the scene, so this gives null. The Player-tagged
            // prefab itself is never in the scene, so only a copy can be found here.
            Character hero = GameObject.FindWithTag("Player")?.GetComponent<Character>();
            Console.WriteLine(hero == null ? "the hero is dead" : "hero at " + hero.transform.position + " facing " + hero.transform.forward
                + ", pv " + hero.pv + "/" + hero.pvMax + ", potion " + (hero.potion == null ? "none" : "held"));
            Console.WriteLine("minitel " + (Find<Canvas>().enabled ? "on" : "off") + ", hands at " + Find<MovingHands>().transform.position);
        }
        Engine.Quit();
    }

    /// <summary>
    /// Gives the first live T in scene order, and throws IndexOutOfRangeException when there is
    /// none.
    /// </summary>
    static T Find<T>() => UnityEngine.Object.FindObjectsOfType<T>()[0];

    public static void Build()
    {
        GenerateMap map = new GameObject("Map").AddComponent<GenerateMap>();
        map.roomAssets = new[] { Tile("Room"), Tile("Hall") };
        map.startRoomAsset = Tile("Start");
        map.endRoomAsset = Tile("End");
        map.wallAsset = new GameObject("Wall", true);
        map.size = 10;
        map.limitX = 3;
        map.limitY = 3;
        map.distanceToEnd = 2;
        map.character = new[] { Fighter("Hero", 5) };
        // Instantiate copies the tag, so the hero's copy is what FindWithTag finds.
        map.character[0].tag = "Player";
        map.enemyGoblin = Fighter("Goblin", 1);
        map.enemyBoulder = Fighter("Boulder", 2);
        map.enemyCraptor = Fighter("Craptor", 3);
        map.ratioEnemy = 0.4;
        map.potion = new GameObject("Potion", true);
        map.potion.AddComponent<Potions>();
        map.ratioPotion = 0.5;

        GameObject console = new GameObject("Console");
        console.AddComponent<InputField>();
        Inputs inputs = console.AddComponent<Inputs>();
        // Sets each public string[] field of Inputs to one word before the first frame. The word
        // is the field's own name, or "turn around" for turnAround, so walk gets { "walk" }.
        foreach (FieldInfo words in typeof(Inputs).GetFields().Where(f => f.FieldType == typeof(string[])))
        {
            words.SetValue(inputs, new[] { words.Name == "turnAround" ? "turn around" : words.Name });
        }
        console.AddComponent<CommandReader>();
        console.AddComponent<InputFieldBehaviour>();
        console.AddComponent<SpeechToText>();

        GameObject minitel = new GameObject("Minitel");
        minitel.AddComponent<Canvas>();
        minitel.AddComponent<ScreenGlitch>();
        new GameObject("Hands").AddComponent<MovingHands>().timeOffset = 5;
        GameObject display = new GameObject("Display");
        display.AddComponent<CanvasRenderer>();
        UnityUGUIDisplay graphic = display.AddComponent<UnityUGUIDisplay>();
        graphic.sharedMesh = new Mesh();
        graphic.material = new Material { mainTexture = new Texture() };
    }

    static GameObject Tile(string name)
    {
        GameObject tile = new GameObject(name, true);
        // Room takes bounds.size.x as the tile width, so rooms sit 10 apart with walls 5 from
        // their centres.
        tile.AddComponent<Renderer>().bounds.size = new Vector3(10, 0, 10);
        tile.AddComponent<GroundRotater>();
        return tile;
    }

    static GameObject Fighter(string name, int pv)
    {
        GameObject fighter = new GameObject(name, true);
        Character character = fighter.AddComponent<Character>();
        character.pv = pv;
        character.pvMax = pv;
        return fighter;
    }
}
