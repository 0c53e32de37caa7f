/*
 * Holds the lines of the Texts/achievements text resource, without its first and last lines,
 * refilled by fillAchievements; on waking it registers itself with the GameManager on Managers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour {

	private GameManager gameManager;
	
	public List<string> achievements = new List<string>();
	
	void Awake()
	{
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.achievementManager = this;
	}
	
	public void fillAchievements()
	{
		achievements.Clear();
		
		string[] _lines = (Resources.Load("Texts/achievements") as TextAsset).text.Split(new char[] {'\n'});
		
		for (int i=1; i<_lines.Length-1; i++)
		{
			achievements.Add(_lines[i]);
		}
	}
}
