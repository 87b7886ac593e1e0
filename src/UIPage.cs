/*
 * Holds shared UI textures, fonts and skin on the first instance that wakes. GetUIPage takes the
 * page component from that same GameObject and binds it through Init, so it needs Awake to have
 * run first.
 */
using UnityEngine;

public class UIPage : MonoBehaviour
{
    private static UIPage _instance;

    public Texture MenuTexture;
    public Texture PageTexture;
    public Texture ReplayTexture;
    public Texture SelectLevelTexture;
    public Texture StoreTexture;

    public Texture2D ButtonTexture;

    public Font[] Fonts;

    public GUISkin Skin;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public static T GetUIPage<T>() where T : UIPageBase
    {
        T page = _instance.GetComponent<T>();
        page.Init(_instance);
        return page;
    }
}
