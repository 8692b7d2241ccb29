namespace AnimationOrTween
{
	/// <summary>
	/// Script used on UIPlayAnimation to play a specified animation.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True/False variants fire only for that state of the event.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,		// Enable, Start
		OnActivateTrue,	// Enable, Start
		OnActivateFalse,// Disable, Stop
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
