/*
 * Builds a random grid of rooms, then spawns the player, enemies and potions in it. Start
 * allocates map with size slots, and Generate fills it by growing each new room off an earlier one
 * and linking their walls. Each room is then instantiated, and SetCharacter places actors at the
 * rooms' tile positions, so it runs after that loop. Generate can shrink size and map when no room
 * can grow.
 */
using UnityEngine;

public class GenerateMap : MonoBehaviour
{
    [SerializeField]
    public GameObject[] roomAssets;
    [SerializeField]
    public GameObject startRoomAsset;
    [SerializeField]
    public GameObject endRoomAsset;
    [SerializeField]
    public GameObject wallAsset;
    [SerializeField]
    public int size;
    [SerializeField]
    public int limitX;
    [SerializeField]
    public int limitY;
    [SerializeField]
    public int distanceToEnd;
    [SerializeField]
    public GameObject[] character;

    [SerializeField]
    public GameObject enemyGoblin;
    [SerializeField]
    public GameObject enemyBoulder;
    [SerializeField]
    public GameObject enemyCraptor;
    [SerializeField]
    public double ratioEnemy;

    [SerializeField]
    public GameObject potion;
    [SerializeField]
    public double ratioPotion;


    [SerializeField] private Room[] map;


    /// <summary>
    /// Indices 0 to 3 are up, down, left and right. The opposite of index i is i / 2 * 2 plus 1
    /// when i is even, so 0 pairs with 1 and 2 pairs with 3.
    /// </summary>
    public static Vector2[] Direction = {
        new Vector2(0, 1),
        new Vector2(0, -1),
        new Vector2(-1, 0),
        new Vector2(1, 0)
    };

    // Start is called before the first frame update
    void Start()
    {
        if(size <= 0) 
        {
            return;
        }
        map = new Room[size];
        Generate();
        for (int i = 0; i < size; i++)
        {
            map[i].Instantiate(wallAsset, gameObject);
        }

        SetCharacter();
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Generate()
    {
        int limit = 0;
        int each;
        // Room 0 is the start room at the grid origin, and SetCharacter spawns the player at world
        // x and z zero.
        map[0] = new Room(startRoomAsset, Vector2.zero);
        for (int i = 1; i < size; i++)
        {
            limit = 0;
            int idPrev;

            do
            {
                // Picks an earlier room; the index never reaches i - 1, and after 100 tries the
                // map ends here if the last pick cannot expand.
                idPrev = (int)(Random.value * (i - 1));
                limit++;
            } while (!map[idPrev].CanExpand() && limit < 100);
            if (!map[idPrev].CanExpand())
            {
                // Truncates the map to the rooms made so far, and Start's instantiate loop then
                // uses the smaller size.
                size = i;
                System.Array.Resize(ref map, i);
                break;
            }

            each = (int)(Random.value * 8) + 8;
            int idDir = 0;
            // idDir ends as the last OutWall direction met while j cycles. With each = 10, j ends
            // at 9, so directions are checked from the end as 1, 0, 3, 2, and the first of those
            // that is OutWall wins; with none it stays 0.
            for (int j = 0; j < each; j++)
            {
                if (map[idPrev].open[j % 4] == Room.WallType.OutWall)
                {
                    idDir = j % 4;
                }
            }
            each = Random.Range(0, roomAssets.Length);
            map[i] = new Room(roomAssets[each], map[idPrev].pos + Direction[idDir]);
            map[idPrev].Expand(idDir);
            // Opens the new room's wall that faces back toward idPrev, using the
            // opposite-direction rule.
            map[i].Expand(idDir / 2 * 2 + ((idDir % 2 == 0) ? 1 : 0));
            // Also joins the new room to any earlier room that already sits next to it.
            ExpandAround(i, map[idPrev].pos + Direction[idDir]);
            CheckLimits(map[i]);
        }
        limit = 0;
        do
        {
            // Random.Range with ints excludes size, so the end room is never the start room. After
            // 100 tries it keeps the last pick even if that room is close.
            each = Random.Range(1, size);
            limit++;
        } while (Vector2.Distance(map[each].pos, Vector2.zero) <= distanceToEnd && limit < 100);
        map[each].assets = endRoomAsset;
    }

    public void ExpandAround(int current, Vector2 pos)
    {
        for (int i = 0; i < 4; i++)
        {
            if (map[current].open[i] == Room.WallType.OutWall)
            {
                // Only rooms with a lower index exist yet, so the scan stops at current.
                for (int j = 0; j < current; j++)
                {
                    if (map[j].pos == pos + Direction[i])
                    {
                        map[current].open[i] = Room.WallType.InWall;
                        // Sets the neighbour's facing wall as well, so both sides agree.
                        map[j].open[i / 2 * 2 + ((i % 2 == 0) ? 1 : 0)] = Room.WallType.InWall;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Closes any side whose neighbour would lie beyond ±limitX or ±limitY. For example, with
    /// limitY 3, a room at y 3 gets side 0 set to InWall.
    /// </summary>
    public void CheckLimits(Room tile)
    {
        if(tile.pos.y + 1 > limitY)
        {
            tile.open[0] = Room.WallType.InWall;
        }
        if (tile.pos.y - 1 < -limitY)
        {
            tile.open[1] = Room.WallType.InWall;
        }
        if (tile.pos.x - 1 < -limitX)
        {
            tile.open[2] = Room.WallType.InWall;
        }
        if (tile.pos.x + 1 > limitX)
        {
            tile.open[3] = Room.WallType.InWall;
        }
    }
    public void SetCharacter()
    {
        int each = Random.Range(0, character.Length);
        GameObject craptor = null;
        
        GameObject player = Instantiate(character[each], new Vector3(0, 7, 0), character[each].transform.rotation);
        player.transform.parent = gameObject.transform;

        player.GetComponent<Character>().boulderAsset = enemyBoulder;
        // Tile size is read from the rendered width of the first room asset.
        player.GetComponent<Character>().tileSize = roomAssets[0].GetComponent<Renderer>().bounds.size.x;

        // Starts at 1, so the start room gets no enemy or potion.
        for(int i = 1; i < map.Length; i++)
        {
            // distanceToEnd / 2 is integer division, so 5 gives 2 and only rooms more than 2 units
            // from the origin get spawns.
            if(Vector2.Distance(map[i].pos, Vector2.zero) > distanceToEnd / 2)
            {
                if (Random.value < ratioEnemy)//generer ennemi ou boss
                {
                    // A one-in-five draw picks the single craptor, which also needs a room farther
                    // than distanceToEnd. Every other case spawns a goblin.
                    each = (int)(Random.value * 5);
                    if (each == 0 &&  craptor == null && Vector2.Distance(map[i].pos, Vector2.zero) > distanceToEnd)
                    {
                        craptor = Instantiate(enemyCraptor, new Vector3(map[i].tile.transform.position.x, 7, map[i].tile.transform.position.z), enemyCraptor.transform.rotation);
                        craptor.transform.parent = gameObject.transform;
                        craptor.GetComponent<Character>().player = player.GetComponent<Character>();
                    }
                    else//gener enemy
                    {
                        GameObject enemy = Instantiate(enemyGoblin, new Vector3(map[i].tile.transform.position.x, 7, map[i].tile.transform.position.z), enemyGoblin.transform.rotation);
                        enemy.transform.parent = gameObject.transform;
                    }
                }
                else if (Random.value < ratioPotion)//generer potion
                {
                    GameObject Potion = Instantiate(potion, new Vector3(map[i].tile.transform.position.x, 7, map[i].tile.transform.position.z), potion.transform.rotation);
                    Potion.transform.parent = gameObject.transform;

                }
            }
        }
    }


}
