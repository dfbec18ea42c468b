using UnityEngine;

/// <summary>
/// Schedules removal of its own GameObject after delay seconds.
/// </summary>
public class GDestroySelf : MonoBehaviour
{

	public float delay;



	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Called every frame, so the timer is scheduled again on each frame while the object
		// exists.
		Destroy (gameObject, delay);
	}
}
