/*
 * Shows cup sprites in a horizontal strip, each unlocked once the high score reaches 10 plus 5 per
 * index. ShowCurrentCup picks the highest unlocked cup and starts sliding this object toward
 * centerPos. GoCup instead scrolls the strip so the chosen cup sits under this object, scaling
 * each cup by its distance to it. Reset restores the starting layout; Start runs it only if
 * ShowCurrentCup has not already set isInit.
 */
using UnityEngine;

public class CupManager : MonoBehaviour
{

	public Transform centerPos;
	public Transform cupList;
	public UISprite[] cups;

	private Transform myTransform;
	private bool scrolling = false;
	private bool centering = false;
	private bool isInit = false;
	private int currentCup = -1;

	void Start()
	{
		myTransform = transform;
		if(!isInit)
			Reset();
	}
	public void Reset()
	{
		isInit = true;
		centering = false;
		scrolling = false;
		transform.localPosition = new Vector3(0,200,0);
		cupList.localPosition = Vector3.zero;
		cupList.gameObject.SetActive(true);
		int highScore = StatsManager.ins.GetHighScore();
		for(int i = 0;i < cups.Length;i++)
		{
			// Cup i needs a high score of i*5+10, so cup 0 needs 10 and cup 2 needs 20.
			if(i * 5 + 10 <= highScore)
				cups[i].color = new Color(1,1,1,0.59f);
			else
				cups[i].color = new Color(0,0,0,0.59f);

			cups[i].transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		}
	}

	void Update()
	{
		if(centering)
		{
			myTransform.position = Vector3.Lerp(myTransform.position,centerPos.position,Time.deltaTime * 5);
		}
		else if(scrolling)
		{
			cupList.localPosition = Vector3.Lerp(cupList.localPosition,new Vector3(currentCup*-130,0,0),Time.deltaTime * 10);
			for(int i = 0;i < cups.Length;i++)
			{
				// Scale is inversely proportional to world distance and clamped to 0.5..1, so a
				// cup within 0.07 units reaches full size and turns white.
				float size = (0.07f / Vector3.Distance(cups[i].transform.position,myTransform.position));
				size = Mathf.Clamp(size,0.5f,1);
				cups[i].transform.localScale = new Vector3(size,size,size);
				if(size == 1)
					cups[i].color = Color.white;
				
			}
		}
	}
	public bool ShowCurrentCup()
	{
		bool have = false;
		centering = true;
		scrolling = false;

		cupList.gameObject.SetActive(true);

		int highScore = StatsManager.ins.GetHighScore();
		currentCup = -1;
		for(int i = 0;i < cups.Length;i++)
		{
			// Thresholds rise with i, so this count leaves currentCup at the last index whose
			// threshold is met: a score of 24 meets 10, 15 and 20 and gives index 2.
			if(i * 5 + 10 <= highScore)
				currentCup ++;
			cups[i].color = new Color(0,0,0,0);
		}

		if(currentCup > -1)
		{
			cups[currentCup].color = new Color(1,1,1,1);
			cups[currentCup].transform.localScale = Vector3.one;
			cupList.localPosition = new Vector3(currentCup*-130,0,0);
			have = true;
		}
		isInit = true;
		return have;
	}

	public void Hide()
	{
		centering = false;
		scrolling = false;
		cupList.gameObject.SetActive(false);
	}
	public void GoCup(int cupNo)
	{
		currentCup = cupNo;
		if(currentCup > cups.Length - 1)
			currentCup = cups.Length - 1;
		scrolling = true;
		centering = false;
	}
	public void GoCenter()
	{
		scrolling = false;
		centering = true;

		for(int i = 0;i < cups.Length;i++)
		{
			if(i == currentCup)
				cups[i].color = new Color(1,1,1,1);
			else
				cups[i].color = new Color(0,0,0,0);
		}
	}
}
