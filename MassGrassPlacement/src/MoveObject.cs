/*
 * Spins and moves this object each frame at per-second rates and, if enabled, wraps its world
 * position to the opposite bound on any axis that leaves the box.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour 
{
	public float Rotate_X;
	public float Rotate_Y;
	public float Rotate_Z;
	
	public float Translate_X;
	public float Translate_Y; 
	public float Translate_Z;
	
	public bool ResetIfOutOfBounds;
	
	public float MimimumX;
	public float MimimumY;
	public float MimimumZ;
	
	public float MaximumX;
	public float MaximumY;
	public float MaximumZ;
	
	void Awake () 
	{
	}
	
	void Update () 
	{
		// Scaling by deltaTime makes these degrees and units per second; Translate moves along the
		// object's local axes.
		transform.Rotate(Rotate_X * Time.deltaTime, 
						 Rotate_Y * Time.deltaTime, 
						 Rotate_Z * Time.deltaTime);
		
		transform.Translate(Translate_X * Time.deltaTime, 
							Translate_Y * Time.deltaTime, 
							Translate_Z * Time.deltaTime);

        if (ResetIfOutOfBounds)
        {
            OutOfBoundsUpdate();
        }
	}
	
	/// <summary>
	/// Going below a minimum jumps to the maximum, and going above a maximum jumps to the minimum.
	/// For example, x at 9.9 with MimimumX at 10 lands on MaximumX, and the next check does not
	/// fire because it tests strictly greater.
	/// </summary>
	void OutOfBoundsUpdate()
	{
		if(transform.position.x < MimimumX)
		{
			transform.position = new Vector3(MaximumX, transform.position.y, transform.position.z);
		}
		if(transform.position.x > MaximumX)
        {
			transform.position = new Vector3(MimimumX, transform.position.y, transform.position.z);
		}
		if(transform.position.y < MimimumY)
        {
			transform.position = new Vector3(transform.position.x, MaximumY, transform.position.z);
		}
		if(transform.position.y > MaximumY)
        {
			transform.position = new Vector3(transform.position.x, MimimumY, transform.position.z);
		}
		if(transform.position.z < MimimumZ)
        {
			transform.position = new Vector3(transform.position.x, transform.position.y, MaximumZ);
		}
		if(transform.position.z > MaximumZ)
        {
			transform.position = new Vector3(transform.position.x, transform.position.y, MimimumZ);
		}
	}
}
