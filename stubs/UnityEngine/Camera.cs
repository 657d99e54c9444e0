// Stand-in for the Unity engine: a camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The first camera in the scene.</summary>
		public static Camera mainCamera
		{
			get { return Object.FindObjectOfType(typeof(Camera)) as Camera; }
		}
	}
}
