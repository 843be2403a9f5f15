// Stand-in for Holoville's HOTools debug class: the game imports it under the Debug alias and calls nothing of it.
namespace Holoville.HOTools
{
	public static class Debug { }
}
