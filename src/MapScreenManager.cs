using UnityEngine;

/// <summary>
/// The map screen, a view of the map that pans and zooms, and the sound's mute
/// </summary>
public class MapScreenManager : MonoBehaviour
{
    //Singleton access
    static MapScreenManager mapScreenManager;

    /// <summary>
    /// The map screen's camera, panned across the map and lowered to zoom in
    /// </summary>
    [SerializeField] protected Transform _mapCamera;

    [SerializeField] protected float _panSpeed;
    [SerializeField] protected float _zoomSpeed;

    /// <summary>
    /// The least and most height of the camera
    /// </summary>
    [SerializeField] protected float _minHeight;
    [SerializeField] protected float _maxHeight;

    public static MapScreenManager Instance()
    {
        return mapScreenManager;
    }

    void Awake()
    {
        mapScreenManager = this;
    }

    public void ToggleMap()
    {
        _mapCamera.gameObject.SetActive(!_mapCamera.gameObject.activeSelf);
    }

    public void MoveMap(Vector2 direction)
    {
        _mapCamera.position = _mapCamera.position + new Vector3(direction.x, 0.0f, direction.y) * (_panSpeed * Time.deltaTime);
    }

    public void ZoomMap(float zoom)
    {
        Vector3 position = _mapCamera.position;
        _mapCamera.position = new Vector3(position.x, Mathf.Clamp(position.y - zoom * _zoomSpeed * Time.deltaTime, _minHeight, _maxHeight), position.z);
    }

    public void ToggleMute()
    {
        AudioListener.pause = !AudioListener.pause;
    }
}
