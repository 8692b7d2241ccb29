/*
 * Lets a HUD element be dragged, reset, blinked, shown and hidden by acting on its parent object,
 * whose UIAnchor relative offset sets the screen position. Awake reads the anchor and stretch
 * components from the parent and stores the starting offset, which Reset later restores. Drags add
 * screen-fraction amounts to that same anchor offset.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Unity.GameObjects;

public class HudWidget : MonoBehaviour {

    public UIAnchor parentAnchor;
    UIStretch parentStretch;

    Vector2 originParentAnchor;

    public string key;
    public bool enableDrag = true;

    public Vector2 CurrentAnchorOffset
    {
        get
        {
            return parentAnchor.relativeOffset;
        }
    }

    public UIStretch ParentStretch
    {
        get
        {
            return parentStretch;
        }
    }

    public UIAnchor Anchor
    {
        get
        {
            return parentAnchor;
        }
    }

	void Awake()
    {
        // The parent must carry a UIAnchor, because its offset is read straight away.
        parentAnchor = transform.parent.GetComponent<UIAnchor>();
        parentStretch = transform.parent.GetComponent<UIStretch>();

        originParentAnchor = parentAnchor.relativeOffset;

        if( enableDrag )
        {
            UIEventListener listener = UIEventListener.Get(gameObject);
            listener.onDrag = OnMyDrag;
        }
	}
	
	void OnMyDrag(GameObject go , Vector2 delta)
    {
        if (enableDrag)
        {
            // Pixels become fractions of the screen: a 192-pixel drag on a screen 1920 pixels wide
            // moves the offset by 0.1.
            float deltaX = delta.x / Screen.width;
            float deltaY = delta.y / Screen.height;

            parentAnchor.relativeOffset += new Vector2(deltaX, deltaY);
        }
    }

    public void Reset()
    {
        parentAnchor.relativeOffset = originParentAnchor;
    }

    public void SetAnchor( Vector2 offset )
    {
        parentAnchor.relativeOffset = offset;
        parentAnchor.rePosition();
    }

    IEnumerator DisableRunOnlyOnce()
    {
        yield return new WaitForSeconds(2);
        parentAnchor.runOnlyOnce = true;
    }

    public void Blink()
    {
        UISprite[] sprites = transform.parent.GetComponentsInChildren<UISprite>();

        for( int i = 0; i < sprites.Length; i ++ )
        {
            // Reuses a tween already on the sprite, so repeated calls restart it instead of
            // stacking new ones. Each tween ping-pongs between white and orange every 0.2 seconds.
            TweenColor tc = NGUITools.AddMissingComponent<TweenColor>(sprites[i].gameObject);
            tc.from = Color.white;
            tc.to = new Color(1, 0.63529414f, 0);
            tc.duration = 0.2f;
            tc.style = UITweener.Style.PingPong;
            tc.ResetToBeginning();
        }
    }

    public void StopBlink()
    {
        UISprite[] sprites = transform.parent.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].gameObject.RemoveComponent<TweenColor>();
            // Sprites are left white at 0.8 alpha, not at the colour they had before blinking.
            sprites[i].color = new Color(1, 1, 1, 0.8f);
        }
    }

    public void Hide()
    {
        // The whole parent is switched off, so the anchor and the sibling sprites hide along with
        // the widget.
        transform.parent.gameObject.SetActiveRecursively(false);
    }

    public virtual void Show()
    {
        transform.parent.gameObject.SetActiveRecursively(true);
    }
}
