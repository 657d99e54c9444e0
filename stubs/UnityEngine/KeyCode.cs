// Stand-in for the Unity engine: the keys the scripts use.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Space = 32,
		A = 97,
		Q = 113,
		S = 115,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		LeftShift = 304
	}
}
