// Stand-in for the Tapjoy SDK's namespace (Tapjoy), which the game imports and uses nothing from. A namespace from
// another assembly is only visible to `using` when it holds a public type, so this type only gives it one.
namespace Tapjoy
{
	public static class TapjoyNamespace
	{
	}
}
