using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the tiles of the map, read from a text file of one character a tile
/// </summary>
public class MapHolder : MonoBehaviour
{
    //Singleton access
    static MapHolder mapHolder;

    /// <summary>
    /// The map file, beside the game's code
    /// </summary>
    [SerializeField] protected string _mapFile;

    /// <summary>
    /// How many tiles around the caravan are in view
    /// </summary>
    [SerializeField] protected int _viewDistance;

    protected Dictionary<char, string> _locationTypes = new Dictionary<char, string> { { '.', "Plains" }, { 'M', "Mountain" }, { 'W', "Water" }, { '#', "Wall" }, { 'C', "City" }, { 'D', "Destination" } };

    //Tiles by row, then column
    protected List<Location[]> _locations = new List<Location[]>();

    public static MapHolder Instance()
    {
        return mapHolder;
    }

    void Awake()
    {
        mapHolder = this;

        //Row r lies at z = -r, column x at x
        foreach (string row in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, _mapFile)))
        {
            Location[] locations = new Location[row.Length];
            for (int x = 0; x < row.Length; x++)
            {
                GameObject tile = new GameObject(_locationTypes[row[x]]);
                tile.transform.position = new Vector3(x, 0.0f, -_locations.Count);
                locations[x] = tile.AddComponent<Location>();
            }
            _locations.Add(locations);
        }
    }

    /// <summary>
    /// The tile at column x, row y
    /// </summary>
    public Location FindLocation(Vector2 position)
    {
        return _locations[(int)position.y][(int)position.x];
    }

    /// <summary>
    /// Shows the tiles in view of the caravan and hides the rest
    /// </summary>
    public void ArrangeMap()
    {
        Vector3 caravan = GameObject.FindGameObjectWithTag("Player").transform.position;
        foreach (Location[] row in _locations)
        {
            foreach (Location location in row)
            {
                Vector3 offset = location.transform.position - caravan;
                location.gameObject.SetActive(Mathf.Abs(offset.x) <= _viewDistance && Mathf.Abs(offset.z) <= _viewDistance);
            }
        }
    }

    /// <summary>
    /// Once the day's time is used up the realm rebels and the game is lost
    /// </summary>
    public void CheckRebellions()
    {
        if (TimeOfDay.Instance().GetCurrentTime >= TimeOfDay.Instance().GetEndTime)
        {
            LoseState.Instance().Show();
        }
    }
}
