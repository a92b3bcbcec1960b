using UnityEngine;

/// <summary>
/// One tile of the map, its GameObject is named after its type: Plains, Mountain, Water, Wall, City or Destination
/// </summary>
public class Location : MonoBehaviour
{
    /// <summary>
    /// Returns non-zero when the tile is of the type, 0 otherwise
    /// </summary>
    public int CompareLocationType(string locationType)
    {
        return name == locationType ? 1 : 0;
    }
}
