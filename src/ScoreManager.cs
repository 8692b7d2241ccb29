/*
 * Singleton for the current level's running score. `Reset` stores the level info and zeroes the
 * score. `AddScore` adds to it and refreshes the label when one is assigned.
 */
using UnityEngine;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager> {

	[HideInInspector]
	public UILabel lbScore;

	LevelLoader.CurrentLevelInfo currentLevelInfo;

	private int currentScore;

	protected override void Awake()
	{
		base.Awake ();
		_instance = this;
	}

	public void AddScore(int score)
	{
		currentScore += score;

		if(lbScore!=null){
			lbScore.text = "SCORE:"+currentScore;
		}
		
	}
	public void Reset(LevelLoader.CurrentLevelInfo currentLevelInfo)
	{
		this.currentLevelInfo = currentLevelInfo;
		currentScore = 0;
	}

	public bool IsSuccess()
	{
		// True only for TrainHP levels. It reads the info given by the last `Reset`.
		return currentLevelInfo.type == Assets.Scripts.LevelEditor.LevelType.TrainHP;
	}

}
