using UnityEngine;

/// <summary>
/// Keeps the caravan's load, which slows its steps
/// </summary>
public class CaravanInventoryManager : MonoBehaviour
{
    //Singleton access
    static CaravanInventoryManager caravanInventoryManager;

    /// <summary>
    /// How many camels carry the caravan's load
    /// </summary>
    [SerializeField] protected int _camels;

    /// <summary>
    /// How much one camel carries
    /// </summary>
    [SerializeField] protected float _camelLoad;

    /// <summary>
    /// The hours an unladen orthogonal step takes
    /// </summary>
    [SerializeField] protected float _stepTime;

    protected float _maxWeight;
    protected float _weight;

    public static CaravanInventoryManager Instance()
    {
        return caravanInventoryManager;
    }

    void Awake()
    {
        caravanInventoryManager = this;
    }

    public void SetMaxWeight()
    {
        _maxWeight = _camels * _camelLoad;
    }

    /// <summary>
    /// The time one step takes, longer diagonally and for a heavier load
    /// </summary>
    public float GetCaravanSpeed(bool orthogonal)
    {
        return _stepTime * (orthogonal ? 1.0f : 1.41421356f) * (1.0f + _weight / _maxWeight);
    }

    /// <summary>
    /// Called by trade, the load stays between empty and what the camels carry
    /// </summary>
    public void ChangeWeight(int amount)
    {
        _weight = Mathf.Clamp(_weight + amount, 0.0f, _maxWeight);
    }
}
