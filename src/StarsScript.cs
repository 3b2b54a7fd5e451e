/*
 * Shows a player's level number and up to five star slots, each a star sprite with an overlay
 * taken from starExs. SetStars records the level, star count and total, and sets which slots and
 * overlays are visible. WinStars and LoseStars play animation clips suffixed with playerNo.
 * IncreaseStars and DecreaseStars step the count, shift the shown level by the current room's
 * factor and play a sound. Both stars and starExs need at least five entries.
 */
using UnityEngine;

public class StarsScript : MonoBehaviour
{
	public int playerNo = 1;
	public UILabel starLabel;
	public UISprite[] stars;
	public UISprite[] starExs;
	
	private int starCount;
	private int starTotal;
	private int tmpLevel;

	public void SetStars(int count, int total)
	{
		// player1 ? mainmanager level : multiplayer level
		if(playerNo == 1)
			tmpLevel = MainManager.playerLevel;
		else
			tmpLevel = MultiPlayer.ins.currentGame.level;
	
		starLabel.text = tmpLevel.ToString();
		starCount = count;
		starTotal = total;
		// There are always five slots, so a total above 5 shows only five. Example: count 2, total
		// 3 shows gray slots 0–2 with overlays on 0 and 1, and hides slots 3–4.
		for(int i=0; i < 5; ++i) {
			if(i < total) {
				stars[i].gameObject.SetActive(true);
				stars[i].spriteName = "star_gray";
				if(i < count) {
					starExs[i].gameObject.SetActive(true);
					// Samples the StarsIn clip at time 0 to put the object in the animation's
					// starting pose.
					gameObject.SampleAnimation(animation.GetClip("StarsIn"+playerNo), 0);
				}
				else
					starExs[i].gameObject.SetActive(false);
			}
			else {
				stars[i].gameObject.SetActive(false);
				starExs[i].gameObject.SetActive(false);
			}
		}
	}

	public void WinStars()
	{
		animation.Play("StarsIn"+playerNo);
	}
	
	public void LoseStars()
	{
		// no lose animation when score 0
		if(tmpLevel <= 0)
			return;
	
		animation.Play("StarsOut"+playerNo);
		for(int i=0; i < 5; ++i) {
			if(i < starTotal) {
				stars[i].gameObject.SetActive(true);
				if(i < starCount) {
					stars[i].spriteName = "star";
					starExs[i].gameObject.SetActive(false);
				}
				else {
					stars[i].spriteName = "star_gray";
					starExs[i].gameObject.SetActive(true);
				}
			}
			else {
				stars[i].gameObject.SetActive(false);
				starExs[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void ChangeStars()
	{
		for(int i=0; i < 5; ++i) {
			if(i < starTotal) {
				stars[i].gameObject.SetActive(true);
				stars[i].spriteName = "star_gray";
				starExs[i].gameObject.SetActive(true);
			}
			else {
				stars[i].gameObject.SetActive(false);
				starExs[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void IncreaseStars()
	{
		// Each call uses up one counted star. Example: level 10, factor 3, count 2 gives 13, then
		// 16, then no further change.
		if(starCount > 0) {
			tmpLevel += MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].factor; 
			starLabel.text = tmpLevel.ToString();
			starCount--;
			SoundManager.ins.PlayFromPool(AudioType.STAR_IN);
		}
	}
	
	public void DecreaseStars()
	{
		// Limited by the number of missing stars, and the level is clamped at 0.
		if((starTotal-starCount) > 0) {
			tmpLevel -= MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].factor; 
			if(tmpLevel < 0)
				tmpLevel = 0;
			starLabel.text = tmpLevel.ToString();
			starCount++;
			SoundManager.ins.PlayFromPool(AudioType.STAR_OUT);
		}
	}

}
