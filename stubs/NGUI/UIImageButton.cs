// Stand-in for NGUI's UIImageButton: a button that swaps the sprite on its object as it is hovered or pressed.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void SetSprite(string name)
    {
        UISprite sprite = NGUITools.Existing<UISprite>(gameObject);
        if (sprite != null && !string.IsNullOrEmpty(name))
            sprite.spriteName = name;
    }

    void OnHover(bool isOver)
    {
        SetSprite(isOver ? hoverSprite : normalSprite);
    }

    void OnPress(bool pressed)
    {
        SetSprite(pressed ? pressedSprite : normalSprite);
    }
}
