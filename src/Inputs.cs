/*
 * Builds one static table from words to player commands. It is filled in Awake from the word lists
 * set in the inspector, so other components can read it from Start onward.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inputs : MonoBehaviour
{

    /// <summary>
    /// Static, so every Inputs instance and every reader share one table, and the last Awake to run
    /// decides its content.
    /// </summary>
    public static Dictionary<string, PlayerCommand> keyDico = new Dictionary<string, PlayerCommand>();

    public string[] walk;
    public string[] turnAround;
    public string[] back;
    public string[] left;
    public string[] right;
    public string[] attack;
    public string[] use;
    public string[] get;
    public string[] run;
    public string[] stop;
    public string[] dance;
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so a word listed under two commands fails.
    /// </summary>
    void Awake()
    {
        // Emptied first, so a second Awake, such as after a scene reload, doesn't hit duplicate
        // keys from the previous fill.
        keyDico.Clear();
        foreach (string word in walk)
        {
            // Keys use the default string comparer, so matching is exact and case-sensitive.
            keyDico.Add(word, PlayerCommand.WALK);
        }

        foreach (string word in turnAround)
        {
            keyDico.Add(word, PlayerCommand.TURN_AROUND);
        }

        foreach (string word in back)
        {
            keyDico.Add(word, PlayerCommand.BACK);
        }

        foreach (string word in left)
        {
            keyDico.Add(word, PlayerCommand.LEFT);
        }
        foreach (string word in right)
        {
            keyDico.Add(word, PlayerCommand.RIGHT);
        }

        foreach (string word in attack)
        {
            keyDico.Add(word, PlayerCommand.ATTACK);
        }

        foreach (string word in use)
        {
            keyDico.Add(word, PlayerCommand.USE);
        }

        foreach (string word in get)
        {
            keyDico.Add(word, PlayerCommand.GET);
        }
        foreach (string word in run)
        {
            keyDico.Add(word, PlayerCommand.RUN);
        }

        foreach (string word in stop)
        {
            keyDico.Add(word, PlayerCommand.STOP);
        }

        foreach (string word in dance)
        {
            keyDico.Add(word, PlayerCommand.DANCE);
        }

    }


}
