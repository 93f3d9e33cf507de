/*
 * Shows and animates the shovel or hammer the player holds, on request from PlayerControl. Both
 * tools start hidden, and switching a tool's animation off simply hides it. Only the states
 * "Digging" and "Hammering" do anything; any other string is ignored.
 */
using UnityEngine;

public class PlayerTools : MonoBehaviour
{
	public Transform shovel;

	public Transform hammer;

	private Animation shovelAnim;

	private Animation hammerAnim;

	private void Start()
	{
		shovelAnim = shovel.GetComponent<Animation>();
		shovel.gameObject.SetActive(value: false);
		hammerAnim = hammer.GetComponent<Animation>();
		hammerAnim.gameObject.SetActive(value: false);
	}

	public void ManageToolAnimation(string playerState, bool doAnim)
	{
		if (playerState == "Digging")
		{
			AnimPala(doAnim);
		}
		else if (playerState == "Hammering")
		{
			AnimHammer(doAnim);
		}
	}

	public void AnimPala(bool doAnim)
	{
		shovel.gameObject.SetActive(doAnim);
		if (doAnim)
		{
			shovelAnim.CrossFade("shovelAnim_mod", 0f);
			shovelAnim["shovelAnim_mod"].speed = 1.5f;
		}
	}

	public void AnimHammer(bool doAnim)
	{
		hammer.gameObject.SetActive(doAnim);
		if (doAnim)
		{
			hammerAnim.CrossFade("hammeringAnim_mod", 0f);
			hammerAnim["hammeringAnim_mod"].speed = 1.5f;
		}
	}
}
