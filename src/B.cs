using UnityEngine;

namespace A
{
	/// <summary>
	/// Type of IRDSWheel.wheelData.
	/// </summary>
	public class B
	{
	}
}
