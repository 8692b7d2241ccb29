namespace brinenor.scene 
{
	internal class CfgSceneSwicher
	{
		public const string Transit = "Transit";

		public const float LoadLevelFactor = 0.5f;
		public const float PreLoadFactor = 0.5f;
		/// <summary>
		/// Weights f1 to f4 sum to 1.0, as do the two factors.
		/// </summary>
		public const float f1 = 0.15483871f;
		public const float f2 = 0.012903226f;
		public const float f3 = 0.58709675f;
		public const float f4 = 0.24516135f;
	}
}
