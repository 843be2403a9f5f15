namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	/// <summary>
	/// Panel with static content (the games coming soon), like <see cref="CreditsPanel"/>
	/// </summary>
	public class ComingSoonPanel : CreditsPanel
	{
	}
}
