namespace AnimationOrTween
{
	/// <summary>
	/// Script used on UIPlayAnimation to determine if the widget should get disabled after playback is finished.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The signs match Direction, so the widget is disabled after playing in that direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable        =  0,
		DisableAfterForward =  1,
	}
}
