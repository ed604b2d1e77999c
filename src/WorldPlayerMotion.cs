using UnityEngine;

public class WorldPlayerMotion : MonoBehaviour
{
	private string curAnimName;

	// Use this for initialization
	void Start ()
	{

	}

	// Dancer Dance Call
	public void DancePlay (int type)
	{
		// Stops the previous world's music so only one dance track plays.
		MasterAudio.StopBus("dance");							// Stop Before Anim Sound Preventing
		// Clear Before Animation
		animation.Stop();

		// World Animation Speed Setting (Music Speed)
		float speed = 0.8f;
		switch(type) {
		case 0:
			curAnimName = "bboy";
			speed = 1f;
			break;
		case 1:
			curAnimName = "hiphop";
			speed = 0.85f;
			break;
		case 2:
			curAnimName = "house";
			speed = 0.75f;
			break;
		case 3:
			curAnimName = "locking";
			speed = 0.8f;
			break;
		case 4:
			curAnimName = "poppin";
			speed = 1f;
			break;
		}
		// Animation Called World Animation Sound
		MasterAudio.PlaySound(curAnimName);		
		animation.Play(curAnimName);		// Dance Animation Play
		// Animation Setting
		animation[curAnimName].speed = speed;
		// Loops until the next DancePlay call replaces it.
		animation[curAnimName].wrapMode = WrapMode.Loop;
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
