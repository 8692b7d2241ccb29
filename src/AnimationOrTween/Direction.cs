namespace AnimationOrTween
{
	/// <summary>
	/// Script used on UIPlayAnimation to determine playback direction.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The values are signs, so they can multiply a playback direction.
		/// </summary>
		Reverse = -1,
		Toggle  =  0,
		Forward =  1,
	}
}
