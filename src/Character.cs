/*
 * Moves, turns and fights one fighter. Act applies a command at once: it sets a speed or a dance,
 * turns, hits every other live character within tileSize, or takes or uses a potion. Update then
 * moves the fighter forward speed × tileSize a second and spins it 360° a second while dancing.
 * When player is set, Update also hits the player at most once a second.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero, an enemy or the boss, who hits its player at most once a second within one tile.
/// </summary>
public class Character : MonoBehaviour
{
    /// <summary>
    /// In tiles a second; a move or DANCE lasts until STOP or another move.
    /// </summary>
    static readonly Dictionary<PlayerCommand, float> Speeds = new()
    {
        { PlayerCommand.WALK, 1 }, { PlayerCommand.RUN, 2 }, { PlayerCommand.BACK, -1 }, { PlayerCommand.STOP, 0 }, { PlayerCommand.DANCE, 0 },
    };
    static readonly Dictionary<PlayerCommand, float> Turns = new()
    {
        { PlayerCommand.LEFT, -90 }, { PlayerCommand.RIGHT, 90 }, { PlayerCommand.TURN_AROUND, 180 },
    };

    public GameObject boulderAsset;
    public float tileSize;
    public Character player;
    public int pv;
    public int pvMax;
    public Potions potion;

    float speed;
    bool dancing;
    /// <summary>
    /// Starting at negative infinity lets the first hit land in the first Update in range, with no
    /// one-second wait.
    /// </summary>
    float lastHit = float.NegativeInfinity;

    void Update()
    {
        // With tileSize 10 and 1/60 s frames, WALK moves 10/60 a frame, which is one tile a
        // second; BACK moves backward at that rate.
        transform.Translate(Vector3.forward * (speed * tileSize * Time.deltaTime));
        transform.Rotate(new Vector3(0, dancing ? 360 * Time.deltaTime : 0, 0));
        // Range is checked against the player's tileSize, not this character's own.
        if (player != null && Time.time >= lastHit + 1 && Near(player, player.tileSize))
        {
            lastHit = Time.time;
            player.Hit();
        }
    }

    public void Act(PlayerCommand command)
    {
        if (Speeds.ContainsKey(command))
        {
            speed = Speeds[command];
            // Only speed commands touch dancing, so a turn keeps a dance going, while WALK, RUN,
            // BACK or STOP end it.
            dancing = command == PlayerCommand.DANCE;
        }
        if (Turns.TryGetValue(command, out float angle))
        {
            transform.Rotate(new Vector3(0, angle, 0));
        }
        if (command == PlayerCommand.ATTACK)
        {
            foreach (Character other in FindObjectsOfType<Character>())
            {
                if (other != this && Near(other, tileSize))
                {
                    other.Hit();
                }
            }
        }
        foreach (Potions found in FindObjectsOfType<Potions>())
        {
            // The potion == null check stops a second pickup in the same loop. Deactivating the
            // taken potion hides it from later FindObjectsOfType calls.
            if (command == PlayerCommand.GET && potion == null && Near(found, tileSize / 2))
            {
                potion = found;
                found.gameObject.SetActive(false);
            }
        }
        if (command == PlayerCommand.USE && potion != null)
        {
            potion.useMe(this);
            Destroy(potion.gameObject);
            potion = null;
        }
    }

    bool Near(Component other, float distance)
    {
        return Vector3.Distance(other.transform.position, transform.position) <= distance;
    }

    void Hit()
    {
        pv--;
        if (pv <= 0)
        {
            Destroy(gameObject);
        }
    }
}
