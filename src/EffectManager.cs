/*
 * Central place for screen fades, one-shot sound effects and particle spawns. In Awake it
 * registers itself as gameManager.effectManager, which is how other components reach it. Fades
 * animate a child black or white screen, so callers can yield on them to sequence scene changes;
 * GameManager.Exit, for example, yields on fadeOut before loading the home scene. Sound levels
 * depend on GameManager.VOLUME.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour {

	private GameManager gameManager;
	
	public AudioClip audio_touchButton, audio_fallout, audio_hit, audio_punch, audio_jump, audio_press, audio_powerup, audio_extraPoint;
	public float volume_touchButton = 0.5f, volume_fallout = 0.3f, volume_hit = 0.9f, volume_punch = 0.9f, volume_jump = 0.9f, volume_press = 0.1f, volume_powerup = 0.5f, volume_extraPoint = 0.8f;	
	
	public GameObject particle_hit1, particle_stars1;
	
	private GameObject blackScreen, whiteScreen;
	
	void Awake()
	{
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.effectManager = this;
		
		blackScreen = transform.Find("blackScreen").gameObject;
		whiteScreen = transform.Find("whiteScreen").gameObject;
	}
	
	public IEnumerator fadeIn()
	{
		blackScreen.GetComponent<Animation>().Play("fadeIn");
		
		// Waits a fixed second whatever the clip length, so a caller that yields here resumes one
		// second later.
		yield return new WaitForSeconds(1);
	}
	
	public IEnumerator fadeOut()
	{
		blackScreen.GetComponent<Animation>().Play("fadeOut");
		
		yield return new WaitForSeconds(1);
	}
	
	public IEnumerator fadeIn_White()
	{
		whiteScreen.GetComponent<Animation>().Play("fadeIn");
		
		yield return new WaitForSeconds(1);
	}
	
	public IEnumerator fadeOut_White()
	{
		whiteScreen.GetComponent<Animation>().Play("fadeOut");
		
		yield return new WaitForSeconds(1);
	}
	
	/// <summary>
	/// Indexes 0 to 7 map to the clips in declaration order: touch button, fallout, hit, punch,
	/// jump, press, powerup, extra point. An out-of-range index or an unassigned clip plays
	/// nothing, and a VOLUME of 0 silences every index.
	/// </summary>
	public void playAudio(int audio)
	{
		if (gameManager.VOLUME > 0)
		{
			if (audio == 0 && audio_touchButton != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_touchButton, volume_touchButton);
			}
			
			if (audio == 1 && audio_fallout != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_fallout, volume_fallout);
			}
			
			if (audio == 2 && audio_hit != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_hit, volume_hit);
			}
			
			if (audio == 3 && audio_punch != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_punch, volume_punch);
			}
			
			if (audio == 4 && audio_jump != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_jump, volume_jump);
			}
			
			if (audio == 5 && audio_press != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_press, volume_press);
			}
			
			if (audio == 6 && audio_powerup != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_powerup, volume_powerup);
			}
			
			if (audio == 7 && audio_extraPoint != null)
			{
				GetComponent<AudioSource>().PlayOneShot(audio_extraPoint, volume_extraPoint);
			}
		} 
	}
	
	/// <summary>
	/// Unlike playAudio, this scales by VOLUME instead of gating on it: VOLUME 1 plays at
	/// volume_hit (0.9 by default), and 0 plays at zero volume. The spawned particle has no
	/// rotation, and no reference to it is kept.
	/// </summary>
	public void instanciate_particleHit1(Vector3 position) 
	{
		if (audio_hit != null)
		{
			GetComponent<AudioSource>().PlayOneShot(audio_hit, volume_hit*gameManager.VOLUME);
		}
		
		if (particle_hit1 != null)
		{
			Instantiate(particle_hit1, position, Quaternion.identity);
		}
	}
	
	public void instanciate_particleStars1(Vector3 position) 
	{
		if (audio_punch != null)
		{
			GetComponent<AudioSource>().PlayOneShot(audio_punch, volume_punch * gameManager.VOLUME);
		}
		
		if (particle_stars1 != null)
		{
			Instantiate(particle_stars1, position, Quaternion.identity);
		}
	}
}
