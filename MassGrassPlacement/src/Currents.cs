/*
 * Each physics step turns Perlin noise into a force between MinForce and MaxForce, lets the
 * heading wander by small random nudges, publishes the result as the horizontal Current vector
 * through Instance, and scales the terrain's grass waving by that force.
 */
using UnityEngine;

public class Currents : MonoBehaviour {

	public static Currents Instance;

	public float MaxForce = 2.0f;
	public float Force;
	public float MinForce;
	public float CurrentSize = 1;
	public float CurrentBend = 1;
	public float CurrentSpeed = 1;
	public float Frequency = 0.25f;
	public float ShiftHeading;
	public float HeadingDrift = 5.0f;
	public float Heading;
	public float DisplayHeading;

	public Vector3 Current;

	private void Start () {
		Instance = this;
	}

	private void FixedUpdate () {
		Force = MinForce + (MaxForce-MinForce) * (Mathf.PerlinNoise(Time.time*Frequency, 0.0f));
		// Picks a target up to HeadingDrift degrees either side, and LerpAngle moves only a small
		// fraction of the way there each step.
		ShiftHeading = Heading + (Random.Range(-HeadingDrift,HeadingDrift));
		Heading = Mathf.LerpAngle (Heading, ShiftHeading, Time.deltaTime * Frequency);
		DisplayHeading = Helper.ClampHeading (Heading, 0.0f, 360.0f);
		Current = Quaternion.Euler (0, Heading, 0) * (Vector3.forward * Force);

		Terrain.activeTerrain.terrainData.wavingGrassSpeed = CurrentSize * Force;
		Terrain.activeTerrain.terrainData.wavingGrassAmount = CurrentBend * Force;
		Terrain.activeTerrain.terrainData.wavingGrassStrength = CurrentSpeed * Force;
	}
}
