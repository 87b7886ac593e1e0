using UnityEngine;

/// <summary>
/// Marks a separator line between store items (StoreWindow.DelimiterPrefab). It has no behaviour:
/// the store finds, moves, tags and destroys its instances.
/// </summary>
public class Delimiter : MonoBehaviour
{
}
