/*
 * A health bar slider that appears when the unit is hit and hides by scaling itself to zero,
 * either after a timer or when health runs out.
 */
using UnityEngine;
using System.Collections;

public class BloodBar : MonoBehaviour {

    UISlider slider;
    public bool autoHide = true;
    public float showDuration = 3;

    Vector3 originScale;

    float t = 0;

    void Awake()
    {
        slider = GetComponent<UISlider>();
        slider.value = 1;

        // Stored so that Hitted can restore the shown size. A zero x scale is replaced by one so
        // the bar is never restored at an invisible size.
        originScale = transform.localScale;

        if( originScale.x == 0 )
        {
            originScale = Vector3.one;
        }
    }

	void Start () {
	}
	
	public void Hitted( int curHealth, int totalHealth )
	{
        // For example, 30 of 120 health gives 0.25.
        slider.value = curHealth * 1f / totalHealth;

        transform.localScale = originScale;

        if (transform.localScale.x == 0)
        {
            transform.localScale = Vector3.one;
        }

        // Cancels any pending hide, so each hit restarts the showDuration countdown.
        StopAllCoroutines();

        if (autoHide && gameObject.active)
        {
            StartCoroutine(HittedC());
        }

        if (curHealth <= 0)
        {
            transform.localScale = Vector3.zero;
        }
	}

    public void Hide()
    {
        transform.localScale = Vector3.zero;
    }

    public void Dead()
    {
        this.transform.position = Vector3.zero;
    }

    IEnumerator HittedC()
    {
        yield return new WaitForSeconds(showDuration);
        Hide();
    }

    public UISprite GetForeSprite()
    {
        return slider.foregroundWidget.GetComponent<UISprite>();
    }
}
