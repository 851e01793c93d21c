// Library replacement: the UnityScript members the scripts call: an Array made from an int[], and
// UnityBuiltins.parseInt.
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public Array(ICollection items) : base(items) { }
		public static implicit operator Array(int[] items) => new Array(items);
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) => int.Parse(value, CultureInfo.InvariantCulture);
	}
}
