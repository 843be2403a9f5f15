/*
 * Callback type that takes a TutorialEventArgs and returns nothing.
 */
namespace Holoville.GameLib.Events
{
	public delegate void TutorialEventDelegate( TutorialEventArgs e );
}
