/*
 * Runs a timed continue popup. Show prices a continue in tickets, opens the popup and starts a
 * three-second countdown, and Update calls BtnNo when the countdown runs out. BtnYes spends the
 * tickets, raises the continue count and resumes the game. If tickets are short, it pauses the
 * countdown and offers the store instead. BtnNo resets the count and ends the game.
 */
using UnityEngine;

public class ContinueBox : MonoBehaviour
{
	public UILabel ticketLabel;
	public UISprite timerSlider;
	
	[HideInInspector]
	public bool popupState = false;

	private Animator anim;
	[HideInInspector]
	public int continueCount = 0;
	private int ticketCount = 0;
	private static System.Action hk;

	private bool timer = false;

	private float timeLeft = 0;

	void Start()
	{
		anim = GetComponent<Animator>();
		GetChild.Object(gameObject,"Popup").SetActive(false);
		GetComponent<UIPanel>().alpha = 0;
	}
	void CalculateTicket()
	{
		// The price doubles with each continue: count 0 costs 2, count 1 costs 4 and count 2 costs
		// 8.
		ticketCount = (int)Mathf.Pow(2,continueCount + 1);
	}
	void Update()
	{
		if(timer)
		{
			timeLeft -= Time.deltaTime;
			timerSlider.fillAmount =timeLeft / 3;
			if(timeLeft <= 0)
			{
				timer = false;
				BtnNo();
			}
		}
	}
	public void BtnYes()
	{
		if(MainManager.playerTicket >= ticketCount)
		{
			MainManager.playerTicket -= ticketCount;
			timer = false;
			continueCount ++;
			Close();
			GameManager.ins.ContinueGame();
			
			GarnodorTools.Analytics.LogEvent("Oyun","Devam Et","Başarılı");

		}
		else
		{
			timer = false;
			MessageBox.Show("NoTicketsLeft",MessageBoxTypes.YesNo,AlertTypes.Warning);
			MessageBox.messageOk += ()=>{StoreManager.ins.Show(ListTypes.Ticket);};
			// Cancelling the message restarts the countdown from whatever time remained.
			MessageBox.messageCancel += ()=>{timer = true;};

			GarnodorTools.Analytics.LogEvent("Oyun","Devam Et","Bilet Yok");
		}
	}
	public void BtnNo()
	{
		continueCount = 0;
		CalculateTicket();
		Close();
		MenuManager.ins.GameEnd();
	}
	public void Show()
	{
		CalculateTicket();
		ticketLabel.text = ticketCount + "®";
		timerSlider.fillAmount =1; 
		timeLeft = 3;
		timer = true;
		popupState = true;
		anim.Play("PopupOpen");
	}
	public void Close()
	{
		CancelInvoke();
		if(popupState)
		{
			popupState = false;
			anim.Play("PopupClose");
		}
	}
}
