namespace brinenor.scene 
{
	internal class CfgSceneSwicher
	{
		public const string Transit = "Transit";

		public const float LoadLevelFactor = 0.5f;
		public const float PreLoadFactor = 0.5f;
		/// <summary>
		/// Weights TransitWeight to PreLoadWeight sum to 1.0, as do the two factors.
		/// </summary>
		public const float TransitWeight = 0.15483871f;
		public const float UnloadWeight = 0.012903226f;
		public const float SceneWeight = 0.58709675f;
		public const float PreLoadWeight = 0.24516135f;
	}
}
