/*
 * Lists the kinds of UI step, from custom to opening a scene.
 */
namespace jalriNor.UI
{
	public enum UIAction
	{
		Custom,
		ShowPanel,
		HidePanel,
		ShowPopup,
		HidePopup,
		OpenScene,
	}
}
