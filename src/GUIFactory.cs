/*
 * Creates UI prefabs as children of this object's UIPanel and gives static access to the factory,
 * along with the box prefabs set in the inspector.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class GUIFactory : MonoBehaviour
{
    public static GUIFactory Instance
    {
        get
        {
            // Searches the scene on every access; nothing is cached.
            return FindObjectOfType(typeof(GUIFactory)) as GUIFactory;
        }
    }

    public MessageBox MessageBox;
    public DialogBox DialogBox;
    public CheckboxDialogBox CheckboxDialogBox;
    public TowerDialogBox TowerDialogBox;
    public GameCenterBox GameCenterBox;

    public T Get<T>(T prefab, Vector2 position, Vector2 scale) where T : MonoBehaviour
    {
        var instance = Instantiate(prefab) as T;
        instance.transform.parent = GetComponent<UIPanel>().transform;
        // Position and scale are Vector2, so the conversion sets the instance's local z to 0 for
        // both.
        instance.transform.localPosition = position;
        instance.transform.localScale = scale;
        return instance;
    }

    public T Get<T>(T prefab) where T : MonoBehaviour
    {
        // The overloads default to the panel origin and a scale of one.
        return Get(prefab, new Vector2());
    }

    public T Get<T>(T prefab, Vector2 position) where T : MonoBehaviour
    {
        return Get(prefab, position, Vector2.one);
    }
}
