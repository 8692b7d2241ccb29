namespace AnimationOrTween
{
	/// <summary>
	/// Script used on UIPlayAnimation to determine what to do when it gets enabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// What a UIPlayAnimation does when it gets enabled.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
