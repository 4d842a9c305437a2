using UnityEngine;

/// <summary>
/// One cell of the map: its prefab, its grid position and its four sides, indexed as
/// GenerateMap.Direction (up, down, left, right).
/// </summary>
[System.Serializable]
public class Room
{
    public enum WallType
    {
        OutWall,
        InWall,
        Door,
    }

    public GameObject assets;
    public Vector2 pos;
    public GameObject tile;
    public WallType[] open = new WallType[4];

    public Room(GameObject assets, Vector2 pos)
    {
        this.assets = assets;
        this.pos = pos;
    }

    public bool CanExpand()
    {
        return System.Array.IndexOf(open, WallType.OutWall) >= 0;
    }

    public void Expand(int side)
    {
        open[side] = WallType.Door;
    }

    /// <summary>
    /// Places the tile at pos times the asset's width, then a wall at its edge on each side that is
    /// not a door, turned to lie along that side.
    /// </summary>
    public void Instantiate(GameObject wallAsset, GameObject parent)
    {
        float size = assets.GetComponent<Renderer>().bounds.size.x;
        tile = Object.Instantiate(assets, new Vector3(pos.x * size, 0, pos.y * size), assets.transform.rotation);
        tile.transform.parent = parent.transform;
        for (int i = 0; i < 4; i++)
        {
            if (open[i] != WallType.Door)
            {
                Vector2 side = GenerateMap.Direction[i];
                Vector3 edge = tile.transform.position + new Vector3(side.x, 0, side.y) * (size / 2);
                GameObject wall = Object.Instantiate(wallAsset, edge, Quaternion.Euler(0, 90 * (i / 2), 0) * wallAsset.transform.rotation);
                wall.transform.parent = parent.transform;
            }
        }
    }
}
