using UnityEngine;

/// <summary>
/// A car's crash, backfire and scratch sounds; scratchVolume is raised and lowered by
/// IRDSCarDamage.
/// </summary>
public class IRDSSoundController : MonoBehaviour
{
	public float scratchVolume;
	public AudioSource crashSound;
	public AudioSource backFireSound;
	public AudioSource scratchSound;

	/// <summary>
	/// The scratch sound loops silently from the start; Update sets its volume.
	/// </summary>
	void Start()
	{
		scratchSound.loop = true;
		scratchSound.volume = 0;
		scratchSound.Play();
	}

	void Update()
	{
		scratchVolume = Mathf.Clamp01(scratchVolume);
		scratchSound.volume = scratchVolume;
	}

	public void Crash(float volume)
	{
		crashSound.volume = volume;
		crashSound.Play();
	}

	public void BackFire()
	{
		backFireSound.Play();
	}
}
