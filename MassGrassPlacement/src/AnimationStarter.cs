using UnityEngine;

public class AnimationStarter : MonoBehaviour 
{
	public Animator anim;									// initial object animator

	public string animatiorStartName = "Swim";				// starting animator frame name
	public bool randomizeStartFrame = true;					// bool for randomize frame offset

	private void Start () 
	{
		anim = transform.GetComponent<Animator>();			// get initial animator

		if (randomizeStartFrame == false)
		{
			anim.Play(animatiorStartName);
		}
		else
		{
			float startFrame = Random.Range(0.0f, 1.0f);	// offset is between 0 - 1
			// Layer -1 plays the first state with this name. The random normalized start time
			// keeps identical fish out of step.
			anim.Play(animatiorStartName, -1, startFrame);
		}

		// set randomized animation speed between 1 ~ 2, on the Animator when there is no legacy "swim" clip
		if (GetComponent<Animation>() && GetComponent<Animation>()["swim"] != null)
		{
			GetComponent<Animation>()["swim"].speed = Random.Range(1f, 2f);
			// set animation play mode to loop while is playing
			GetComponent<Animation>().wrapMode = WrapMode.Loop;
		}
		else
			anim.speed = Random.Range(1f, 2f);
	}
}
