// Stand-in for NGUI's UIImageButton: a button that swaps the sprite on its object as it is pressed.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public string normalSprite;
    public string pressedSprite;

    void SetSprite(string name)
    {
        UISprite sprite = NGUITools.Existing<UISprite>(gameObject);
        if (sprite != null && !string.IsNullOrEmpty(name))
            sprite.spriteName = name;
    }

    void OnPress(bool pressed)
    {
        SetSprite(pressed ? pressedSprite : normalSprite);
    }
}
