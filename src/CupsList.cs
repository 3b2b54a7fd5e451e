/*
 * Builds a popup listing 11 cups laid out 250 units apart. On Show, it fills each cup with its
 * score threshold, prize and the count stored under "Cup" plus its index. Unlocked cups are drawn
 * opaque and locked ones dark, and the spring panel scrolls to the highest unlocked cup.
 */
using UnityEngine;

public class CupsList : MonoBehaviour
{
	private const int totalCup = 11;
	public GameObject cupItem;
	public GameObject listObj;
	public SpringPanel listSpring;

	[HideInInspector]
	public bool popupState = false;

	private Animator anim;
	private GameObject[] cups;

	void Start()
	{
		anim = GetComponent<Animator>();
		GetChild.Object(gameObject,"Popup").SetActive(false);
		GetComponent<UIPanel>().alpha = 0;

		cups = new GameObject[totalCup];
		for(int i = 0;i < totalCup; i ++)
		{
			GameObject newCup = Instantiate(cupItem) as GameObject;
			newCup.SetActive(true);
			newCup.transform.parent = listObj.transform;
			newCup.transform.localPosition = new Vector3(i * 250,0,0);
			newCup.transform.localScale = Vector3.one;
			GetChild.Sprite(newCup,"Cup").spriteName = "cup_" + i;
			GetChild.Sprite(newCup,"Cup").MakePixelPerfect();
			cups[i] = newCup;
		}

	}
	public void Show()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		int highScore = StatsManager.ins.GetHighScore();
		int highRank = 0;
		for(int i = 0;i < cups.Length;i++)
		{
			if(i * 5 + 10 <= highScore)
			{
				GetChild.Sprite(cups[i],"Cup").color = new Color(1,1,1,1);
				// Since thresholds rise with i, the last match leaves highRank at the highest
				// unlocked cup; with none unlocked it stays 0.
				highRank = i;
			}
			else
				GetChild.Sprite(cups[i],"Cup").color = new Color(0,0,0,0.59f);

			GetChild.Label(cups[i],"Score").text =(i * 5 + 10).ToString();
			GetChild.Label(cups[i],"Prize").text ="[FED518]©[-]" + MenuManager.ins.GetCupPrize(i).ToString();
			GetChild.Label(cups[i],"Count").text =UserPrefs.GetInt("Cup" + i) > 0 ? "x" + UserPrefs.GetInt("Cup" + i).ToString():string.Empty;
		}
		// The -250 per rank mirrors the 250 spacing used in Start, bringing the highest unlocked
		// cup to the list's horizontal origin.
		listSpring.target = new Vector3(highRank * -250,-44,0);
		popupState = true;
		anim.Play("PopupOpen");
	}
	public void Close()
	{	
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		CancelInvoke();
		if(popupState)
		{
			popupState = false;
			anim.Play("PopupClose");
		}
	}
}
