namespace jalriNor.Unity.Scenes
{
	/// <summary>
	/// What a scene is handed when it is entered; see SceneManager.SetSceneParam.
	/// </summary>
	public interface ISceneParam
	{
	}
}
