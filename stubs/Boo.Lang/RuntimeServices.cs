// Library replacement: the one Boo runtime member the scripts call, joining an int and a string
// into a string in either order. Boo.Lang is not served by any registry here.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(int left, string right) => left + right;
		public static string op_Addition(string left, int right) => left + right;
	}
}
