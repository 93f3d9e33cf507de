/*
 * A BotPlayerControl that hooks into the scene's Player object to hear its taps and bot touches.
 * It turns itself active in every scene except one named museo, compared without regard to case.
 */
using UnityEngine.SceneManagement;

public class SebaControl : BotPlayerControl
{
	protected override void Start()
	{
		motor = GetComponent<CharacterMotor>();
		camera = UnityEngine.GameObject.Find("Main Camera").GetComponent<Camera_in_formation>();
		thePlayer = UnityEngine.GameObject.Find("Player").GetComponent<PlayerControl>();
		thePlayer.TouchedOrMouseDown += OnTouchedOrMouseDown;
		thePlayer.BotTouched += OnPlayerTouchedBot;
		if (SceneManager.GetActiveScene().name.ToLower() != "museo")
		{
			active = true;
		}
	}
}
