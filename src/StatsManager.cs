/*
 * Keeps per-day score history in UserPrefs and shows it in a stats popup. Keys ScoreStats_0 to
 * ScoreStats_(bars.Length-1) hold one best score per play day, oldest first, with the last key
 * holding today's. SetScore shifts these keys when the stored date is not today, updates the
 * daily, best and total-play values, and reports to PlayCenter with achievement thresholds. Init
 * sizes the bars relative to the largest stored day score and refreshes the labels. Show calls
 * Init again, so the popup reflects scores recorded since Start.
 */
using UnityEngine;
using System;

public class StatsManager : MonoBehaviour
{
	public UISlider[] bars;
	public UILabel[] scores;
	public UILabel bestScore;
	public UILabel dailyScore;
	public UILabel avarageScore;
	public UILabel totalPlay;
	public UILabel lastDay;
	[HideInInspector]
	public bool popupState;
	
	private Animator anim;
	
	// singleton instance
	private static StatsManager _ins;
	public static StatsManager ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<StatsManager>();
			}
			return _ins;
		}
	}
	
	void Start ()
	{
		anim = GetComponent<Animator>();
		// first hide popup
		GetChild.Object(gameObject, "Popup").SetActive(false);
		// second set PopupOpen clip, when no popup, to ignore first frame flicker
		GetComponent<UIPanel>().alpha = 0;
		
		Init();
	}
	
	private void Init()
	{
		int max = 0;
		for(int i=0; i < bars.Length; ++i) {
			// Missing keys default to -1 so they never raise max. If max stays 0, no bar has a
			// score above 0, so no division by zero occurs. Example: 5, 10, 0 gives bars 0.5, 1,
			// 0.
			int val = UserPrefs.GetInt("ScoreStats_"+i, -1);
			if(val > max)
				max = val;
		}
		for(int i=0; i < bars.Length; ++i) {
			int score = UserPrefs.GetInt("ScoreStats_"+i, 0);
			bars[i].value = score > 0 ? (float)score / max : 0;
			scores[i].text = score.ToString();
		}
		
		lastDay.text = Localization.Get("Day").Replace("%1", "-10");
		totalPlay.text = UserPrefs.GetInt("TotalPlay", 0).ToString();
		bestScore.text = UserPrefs.GetInt("BestScore", 0).ToString();
		dailyScore.text = UserPrefs.GetInt("DailyScore", 0).ToString();
		avarageScore.text = GetAverageScore().ToString(); 
	}
	
	public void SetScore(int score)
	{
		// Dates are compared as DateTime.Today.ToString() strings, and only the day's best score
		// is kept.
		if(UserPrefs.GetString("Today", string.Empty) == DateTime.Today.ToString()) {
			if(score > UserPrefs.GetInt("ScoreStats_"+(bars.Length-1), 0)) {
				UserPrefs.SetInt("ScoreStats_"+(bars.Length-1), score);
				UserPrefs.SetInt("DailyScore", score);
			}
		}
		else {
			UserPrefs.SetString("Today", DateTime.Today.ToString());
			// change other days
			for(int i=1; i < bars.Length; ++i) {
				UserPrefs.SetInt("ScoreStats_"+(i-1), UserPrefs.GetInt("ScoreStats_"+i, 0));
			}
			// today is now biggest
			UserPrefs.SetInt("ScoreStats_"+(bars.Length-1), score);
			UserPrefs.SetInt("DailyScore", score);
		}
		// all time best
		if(score > UserPrefs.GetInt("BestScore", 0))
			UserPrefs.SetInt("BestScore", score);
		
		// total play
		int total = UserPrefs.GetInt("TotalPlay", 0) + 1;
		UserPrefs.SetInt("TotalPlay", total);
		
		// play services
		PlayCenter.SubmitScore(Leaderboards.Goals, score);
		// The thresholds are cumulative: a score of 50 unlocks all three goal achievements.
		if(score >= 15)
			PlayCenter.unlockAchievement(Achievements.GOLCU);
		if(score >= 30)
			PlayCenter.unlockAchievement(Achievements.GOL_KRALI);
		if(score >= 50)
			PlayCenter.unlockAchievement(Achievements.GOL_SAMPIYONU);
		if(total >= 25)
			PlayCenter.unlockAchievement(Achievements.FUTBOL_HAYRANI);
		if(total >= 50)
			PlayCenter.unlockAchievement(Achievements.FUTBOL_DELISI);
		if(total >= 100)
			PlayCenter.unlockAchievement(Achievements.FUTBOL_BAGIMLISI);
	}
	
	public int GetHighScore()
	{
		return UserPrefs.GetInt("BestScore", 0);
	}
	
	public int GetDailyScore()
	{
		// A DailyScore left from an earlier day reads as 0.
		if(UserPrefs.GetString("Today", string.Empty) == DateTime.Today.ToString())
			return UserPrefs.GetInt("DailyScore", 0);
		return 0;
	}
	
	public int GetAverageScore()
	{
		int total = 0, count = 0;
		
		for(int i=0; i < bars.Length; ++i) {
			int score = UserPrefs.GetInt("ScoreStats_"+i, 0);
			if(score > 0) {
				total += score;
				count++;
				if(count > bars.Length)
					count = bars.Length;
			}
		}
		// Integer division truncates, e.g. scores 7 and 8 give 7. A total above 0 implies a count
		// above 0.
		return total > 0 ? (total / count) : 0;
	}

	public void Show()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		
		Init();
		
		popupState = true;
		anim.Play("PopupOpen");
	}
	
	public void Close()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
	
		popupState = false;
		anim.Play("PopupClose");
	}
	
}
