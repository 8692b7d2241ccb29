/*
 * Scene name constants; note that Play holds the string Loading.
 */
namespace brinenor.scene
{
	public class SceneName
	{
		public const string Main = "Main";
		public const string Play = "Loading";
	}
	
}
