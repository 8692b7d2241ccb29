/*
 * Drives the PlayerMotor singleton from an on-screen stick or from the W, A, S and D keys. Presses
 * on the bg sprite reach PressDown and PressUp through OnBgPress; PressDown records the touch id
 * and start point and places the stick, OnDrag tracks that touch, and Update turns the drag into a
 * thumb offset and a move vector. Keys are polled only while the stick is not held, and Hide hands
 * control back to them on release. Disable stops all touch handling for good.
 */
using UnityEngine;
using jalriNor.Unity;

[RequireComponent(typeof(BoxCollider))]
public class JoyStick : SingletonMonoBehaviour<JoyStick>
{
	public delegate void OnPressDown();
	public delegate void OnPressUp();
	public OnPressDown onPressDown;
	public OnPressUp onPressUp;

	public bool isDynamic = false;		// 悬浮式摇杆
	public bool isHide = false;			// true时手离开屏幕后摇杆会消失
	public Transform bg;
	public Transform thumb;
	
	// Sprites
	private UISprite bgSprite;
	private UISprite thumbSprite;
	
	// UI Anchors
	private UIAnchor bgAnchor;
	private UIAnchor thumbAnchor;
	
	// cached position
	private Vector2 joyStickOriginPos;
	private Vector2 originPos;
	private Vector2 lastTouchPosition;
	/// <summary>
	/// Touch that began the current press; drags and releases from other touches are ignored.
	/// </summary>
	private int touchID;
	
	//Tags
	private bool isPressing = false;
	/// <summary>
	/// isAnyKeyDown remembers that keys moved the player, so releasing the last key stops movement,
	/// sound and walk animation once rather than every frame.
	/// </summary>
	private bool isKeyDown, isKeyUp, isKeyLeft, isKeyRight, isAnyKeyDown;
	private bool isEnable = true;
	
	public bool IsPressing
	{
		get { return isPressing; }
	}
	public int TouchId
	{
		get
		{
			if (isPressing)
			{
				return touchID;
			}
			return -10000;
		}
	}
	public Vector2 JoyStickOriginPos
	{
		get { return joyStickOriginPos; }
		set
		{
			joyStickOriginPos = value;
			ResetPosition();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		_instance = this;
		
		bgAnchor = bg.parent.GetComponent<UIAnchor>();

		joyStickOriginPos = bgAnchor.relativeOffset;
	
		bgSprite = bg.GetComponent<UISprite>();
		
		thumbAnchor = thumb.GetComponent<UIAnchor>();
		thumbSprite = thumb.GetComponent<UISprite>();

		// The thumb anchor is reapplied every frame so offsets written in Update show up.
		thumbAnchor.runOnlyOnce = false;

		bgAnchor.side = UIAnchor.Side.BottomLeft;
		thumbAnchor.side = UIAnchor.Side.Center;

		UIEventListener bgEvent = UIEventListener.Get(bgSprite.gameObject);
		bgEvent.onPress = OnBgPress; 
	}

	// 如果一按下去就判定为按下，摇摇杆慢慢就会跑到里面去，所以用onPress
    private void OnBgPress(GameObject go, bool state)
    {
        if (state)
        {
            PressDown();
        }
        else
        {
            PressUp();
        }
    }
	
	void Start()
	{
		PressUp();
	}
	
	public void OnDrag()
	{
		if (isEnable && isPressing && UICamera.currentTouchID == touchID)
		{
			lastTouchPosition = UICamera.lastTouchPosition;
		}
	}

	public void Jump()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!SingletonScript<Game.PlayLoadingHelper>.Instance.IsLoadingFinished) return;
		
		if (!isPressing)
		{			
			ArrowUp();
			ArrowDown();
			ArrowRight();
			ArrowLeft();
	        if (isKeyDown || isKeyUp || isKeyLeft || isKeyRight)
	        {
				isAnyKeyDown = true;
	            SingletonMonoBehaviour<PlayerMovementEffect>.Instance.Moving();
				if (!SingletonMonoBehaviour<PlayerMotor>.Instance.IsJumping)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.TurnRunStep(true, 1f);
				}
				HandAnimationController.Instance.Walk();
			}
	        else if (isAnyKeyDown)
			{
				isAnyKeyDown = false;
				SingletonMonoBehaviour<PlayerMotor>.Instance.ResetMove();
				SingletonMonoBehaviour<PlayerMovementEffect>.Instance.StopMoving();
				SingletonMonoBehaviour<SoundManager>.Instance.TurnRunStep(false);
				HandAnimationController.Instance.Idle();
			}
		}
		
		if (isPressing && isEnable)
		{
			Vector2 touchPosition = lastTouchPosition;
			// The offset is in units of twice the thumb's size: a thumb 100 wide with the finger
			// 150 px right of the start gives 0.75.
			float touchOffsetX = (touchPosition.x - originPos.x) / thumbSprite.width / 2.0f;
			float touchOffsetY = (touchPosition.y - originPos.y) / thumbSprite.height / 2.0f;

			float touchOffsetAbs = Mathf.Sqrt(touchOffsetX * touchOffsetX + touchOffsetY * touchOffsetY);
			
			float maxMoveSpeed = PrefabSingleton<GlobalConfig>.Instance.maxMoveSpeed;
			
			float percent = touchOffsetAbs / maxMoveSpeed;

			if (touchOffsetAbs > 0)
			{				
				if (touchOffsetAbs <= maxMoveSpeed)
				{
					thumbAnchor.relativeOffset.x = touchOffsetX;
					thumbAnchor.relativeOffset.y = touchOffsetY;
				}

				// Move always gets a vector of length maxMoveSpeed toward the finger, and the
				// thumb is clamped to that radius: with a limit of 0.5, an offset of (0.6, 0.8)
				// puts the thumb at (0.3, 0.4) and moves by (0.3, 0.4), while an offset of (0.03,
				// 0.04) leaves the thumb there but still moves by (0.3, 0.4).
				float moveDelta = maxMoveSpeed / touchOffsetAbs;
				touchOffsetX *= moveDelta;
				touchOffsetY *= moveDelta;

				if (touchOffsetAbs > maxMoveSpeed)
				{
	                thumbAnchor.relativeOffset.x = touchOffsetX;
	                thumbAnchor.relativeOffset.y = touchOffsetY;	
				}

				// The ratio computed above is replaced, so the step sound always gets 1 while the
				// stick is held.
				percent = 1f;

				// 玩家移动
				SingletonMonoBehaviour<PlayerMotor>.Instance.Move(touchOffsetX, touchOffsetY);
				if (!SingletonMonoBehaviour<PlayerMotor>.Instance.IsJumping)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.TurnRunStep(true, percent);
				}
				HandAnimationController.Instance.Walk();
			}
		}	
	}
	
	// true if success
	public bool PressDown()
	{
		if (!isEnable || isPressing || !gameObject.active) return false;
		
		Vector2 touchPosition = UICamera.lastTouchPosition;
		
		// A fixed stick needs the press to be on its own object; a dynamic one takes presses only
		// in the left third of the screen, below x 640 on a 1920-wide screen.
		if ((UICamera.hoveredObject != gameObject && !isDynamic)
		|| (isDynamic && touchPosition.x >= Screen.width / 3))
		{
			return false;
		}
		
		SingletonMonoBehaviour<PlayerMotor>.Instance.ResetMove();
		
		if (onPressDown != null)
		{
			onPressDown();
		}
		
		touchID = UICamera.currentTouchID;
		
		// Origin and last position start equal, so the first Update sees a zero offset and does
		// not move the player.
		originPos = lastTouchPosition = touchPosition;
		
		// A dynamic stick jumps to the touch as a screen fraction and follows its anchor each
		// frame; a fixed one returns to its origin and is anchored once.
		if (isDynamic)
		{
			bgAnchor.relativeOffset.x = touchPosition.x / Screen.width;
	        bgAnchor.relativeOffset.y = touchPosition.y / Screen.height;

			bgAnchor.enabled = true;
			bgAnchor.runOnlyOnce = false;
		}
		else
		{			
			bgAnchor.relativeOffset = joyStickOriginPos;
			bgAnchor.enabled = true;
			bgAnchor.runOnlyOnce = true;
		}

		bgAnchor.Update();
		thumbAnchor.Update();
		
		bgSprite.enabled = thumbSprite.enabled = true;
		bg.gameObject.SetActiveRecursively(true);

		isPressing = true;
		
		return true;
	}

	public bool PressUp()
	{
		if (!isEnable) return false;
		if (UICamera.currentTouchID != touchID) return false;
		
		if (onPressUp != null)
		{
			onPressUp();
		}
		
		Hide();
		
		SingletonMonoBehaviour<PlayerMotor>.Instance.ResetMove();

		return true;
	}

	public void Hide()
	{
		// Only a running press is undone, so repeated or early calls change nothing.
		if (!isPressing) return;
		
		isPressing = false;
		// Keys are not read while the stick is held, so each key flag takes its key's state now.
		isKeyUp = Input.GetKey(KeyCode.W);
		isKeyDown = Input.GetKey(KeyCode.S);
		isKeyLeft = Input.GetKey(KeyCode.A);
		isKeyRight = Input.GetKey(KeyCode.D);
		
        HandAnimationController.Instance.Idle();

		thumbAnchor.relativeOffset = Vector2.zero;
		bgAnchor.relativeOffset = joyStickOriginPos;
		
		// Without isHide the sprites stay visible at the origin after release.
		if (isHide)
		{
			bgSprite.enabled = thumbSprite.enabled = false;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.TurnRunStep(false);
	}
	
	public void ArrowUp()
	{
		// Key flags are latched by key down and key up events; while set, the key moves one axis
		// at full speed every frame.
		if (Input.GetKeyDown(KeyCode.W))
		{
			isKeyUp = true;
		}
		if (Input.GetKeyUp(KeyCode.W))
		{
			isKeyUp = false;
		}
		if(isKeyUp)
		{
			SingletonMonoBehaviour<PlayerMotor>.Instance.Move(0, PrefabSingleton<GlobalConfig>.Instance.maxMoveSpeed);
		}
	}
	
	public void ArrowDown()
	{
		if (Input.GetKeyDown(KeyCode.S))
		{
			isKeyDown = true;
		}
		if (Input.GetKeyUp(KeyCode.S))
		{
			isKeyDown = false;
		}
		if(isKeyDown)
		{
			SingletonMonoBehaviour<PlayerMotor>.Instance.Move(0, -PrefabSingleton<GlobalConfig>.Instance.maxMoveSpeed);
		}
	}
	
	public void ArrowLeft()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			isKeyLeft = true;
		}
		if (Input.GetKeyUp(KeyCode.A))
		{
			isKeyLeft = false;
		}
		if(isKeyLeft)
		{
			SingletonMonoBehaviour<PlayerMotor>.Instance.Move(-PrefabSingleton<GlobalConfig>.Instance.maxMoveSpeed, 0);
		}
	}
	
	public void ArrowRight()
	{
		if (Input.GetKeyDown(KeyCode.D))
		{
			isKeyRight = true;
		}
		if (Input.GetKeyUp(KeyCode.D))
		{
			isKeyRight = false;
		}
		if(isKeyRight)
		{
			SingletonMonoBehaviour<PlayerMotor>.Instance.Move(PrefabSingleton<GlobalConfig>.Instance.maxMoveSpeed, 0);
		}
	}

	#region Common
	public void ResetPosition()
	{
		bgAnchor.relativeOffset = joyStickOriginPos;
	}
	
	public void Disable()
	{
		// isEnable stays false afterwards, so PressDown, PressUp and OnDrag do nothing; Hide still
		// runs because it does not check the flag.
		isEnable = false;
		bgSprite.gameObject.SetActiveRecursively(false);
		Hide();
	}
	#endregion	
}
