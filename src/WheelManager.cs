/*
 * Runs a sliding prize reel paid for with tickets. Init lays out one box per prize item in a row.
 * BtnRotate spends a ticket and calls Spin, which draws a weighted prize and sets a target offset.
 * Update then slides the boxes along the curve and wraps them, and End hands the chosen item to
 * PrizeBox. The rotating and popupState flags gate Close, End and the buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheelManager : MonoBehaviour 
{
	public GameObject itemObj;
	public Transform listParent;
	public UILabel tickets;
	public UIButton btnRotate;
	public GameObject btnClose;
    public AnimationCurve curve;
    public WheelItem[] prizeItems;
	[HideInInspector] public bool popupState;
	
	/// <summary>
	/// Width of one prize box in local units; positions, totalLength and finalPos are all multiples
	/// of it.
	/// </summary>
	float boxSize = 225;
	
	Animator anim;
	
	bool rotating;
	float wheelTime;
	/// <summary>
	/// Sum of box widths, built up in Init; Update wraps positions by it, so Init must run before
	/// any spin.
	/// </summary>
	float totalLength;
	float finalPos;
    int currentPrize;
	bool showed;
	
	GameObject[] prizeObjs;
	
	/// <summary>
	/// Lazy singleton: the first access searches the scene, and later accesses reuse the cached
	/// result.
	/// </summary>
	static WheelManager _ins;
	public static WheelManager ins
	{
		get
		{
			if(_ins == null)
			{
				_ins = FindObjectOfType<WheelManager>();
			}
			return _ins;
		}
	}
	
	void Start()
	{
		anim = GetComponent<Animator>();
		
		GetChild.Object(gameObject, "Popup").SetActive(false);
		GetComponent<UIPanel>().alpha = 0;
		
		Init();
	}
	
	void Update()
	{
		if(rotating)
		{
			// A spin always lasts ten seconds. The curve is sampled over 0..1, and End runs once
			// progress reaches 1.
			float progress = (Time.time - wheelTime) / 10f;
			float curveOffset = curve.Evaluate(progress) * -1;
			
			for(int i = 0; i < prizeObjs.Length; i++)
			{
				// C# % keeps the sign of the dividend, so a negative offset gives a first term in
				// (-totalLength, 0]. Example with 8 items and prize 3: finalPos 3375, curve end 1,
				// -3375 % 1800 = -1575, box 3 gets -1575 + 675 - 900 = -1800, and the wrap below
				// lifts that to 0.
				prizeObjs[i].transform.localPosition = new Vector3( (curveOffset * finalPos) % totalLength + ( (i * boxSize) - totalLength/2), 0, 0);
				
				// A box pushed past the left edge moves one full reel length to the right, so the
				// row loops.
				if(prizeObjs[i].transform.localPosition.x < -715f)
				{
					prizeObjs[i].transform.localPosition = new Vector3( prizeObjs[i].transform.localPosition.x + totalLength, 0, 0);
				}
			}
			
			if(progress >= 1)
			{
				End();
			}
		}
	}
	
	void Init()
	{
		int backgroundIndex = 1;
		prizeObjs = new GameObject[prizeItems.Length];
		for (int i = 0; i < prizeItems.Length; i++) 
		{
			GameObject prizeObj = Instantiate(itemObj) as GameObject;
			prizeObj.transform.parent = listParent;
			prizeObj.transform.localScale = Vector3.one;
			// Centres the row on zero; prizeItems.Length/2 is integer division.
			prizeObj.transform.localPosition = new Vector3( (i * boxSize) - (prizeItems.Length/2) * boxSize, 0f, 0f);
			prizeObj.SetActive(true);

			GetChild.Sprite(prizeObj, "background").spriteName = "prize_box_" + backgroundIndex;
			
			// Backgrounds cycle prize_box_1 through prize_box_6 in item order.
			backgroundIndex++;
			if (backgroundIndex > 6)
				backgroundIndex = 1;
			
			if(prizeItems[i].prizeType == PrizeTypes.Coin)
            {
				GetChild.Label(prizeObj, "value").text = "+" + prizeItems[i].prize + "[FED518]©[-]";
				
				// Icon tier follows the amount: 400 coins gives coin_prize_2, and 600 gives
				// coin_prize_3.
				if (prizeItems[i].prize > 500)
					GetChild.Sprite(prizeObj, "icon").spriteName = "coin_prize_3";
				else
				if (prizeItems[i].prize > 300)
					GetChild.Sprite(prizeObj, "icon").spriteName = "coin_prize_2";
				else
					GetChild.Sprite(prizeObj, "icon").spriteName = "coin_prize_1";
            }
            else
				if (prizeItems[i].prizeType == PrizeTypes.Ticket)
				{
					GetChild.Label(prizeObj, "value").text = "+" + prizeItems[i].prize + "[5bac2f]®[-]";
					// Three or more tickets use tier 3, exactly two use tier 2, and one or fewer
					// use tier 1.
					if (prizeItems[i].prize > 2)
						GetChild.Sprite(prizeObj, "icon").spriteName = "ticket_prize_3";
					else
						if (prizeItems[i].prize > 1)
							GetChild.Sprite(prizeObj, "icon").spriteName = "ticket_prize_2";
					else
						GetChild.Sprite(prizeObj, "icon").spriteName = "ticket_prize_1";
				}
				else
				{
					// Other prize types show text localized by the enum member name.
					GetChild.Label(prizeObj, "value").text = Localization.Get(prizeItems[i].prizeType.ToString());

					if(prizeItems[i].prizeType == PrizeTypes.FreeBall)
						GetChild.Sprite(prizeObj, "icon").spriteName = "ball_prize";
					else if(prizeItems[i].prizeType == PrizeTypes.PrizeWheel)
						GetChild.Sprite(prizeObj, "icon").spriteName = "retry_prize";
			   }
			
			GetChild.Sprite(prizeObj, "icon").MakePixelPerfect();
			
			prizeObjs[i] = prizeObj;
			
			totalLength += boxSize;
			
		}
	}
	
	public void Show()
	{
		SoundManager.ins.FadeOutMusic();
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		
		RefreshTickets();
		btnRotate.isEnabled = true;
		btnClose.SetActive(true);
		popupState = true;
		anim.Play("PopupOpen");
	}
	
	public void Close()
	{
		if(rotating)
			return;

		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		SoundManager.ins.FadeInMusic();

		popupState = false;
		anim.Play("PopupClose");
	}
	
	public void BtnRotate()
	{
		if (MainManager.playerTicket > 0)
		{
			// The ticket is spent before the spin starts, and the store display is refreshed.
			MainManager.playerTicket--;
			MenuManager.ins.RefreshCoin();
			Spin();
		}
		else
		{
			MessageBox.Show("NoTicketsLeft", MessageBoxTypes.YesNo, AlertTypes.Warning);
			// Opens the ticket store only if the player confirms the message box.
			MessageBox.messageOk += () => 
			{
				StoreManager.ins.Show(ListTypes.Ticket);
            };
		}
	}
	
	public void Spin()
	{
		SoundManager.ins.PlayFromPool(AudioType.WHEEL);
		
		btnRotate.isEnabled = false;
		btnClose.SetActive(false);
		rotating = true;
		wheelTime = Time.time;
		currentPrize = ChooseWinningPiece();
		// Adding n plus n/2 boxes places the chosen box near x = 0 once the curve reaches its end.
		// The random ±90 stays inside the 112.5 half-width of a box.
		finalPos = (currentPrize + prizeItems.Length + prizeItems.Length/2f)* boxSize  + Random.Range(-90f, 90f);
	}
	
	public void RefreshTickets()
	{
		tickets.text = "[5bac2f]®[-]" + MainManager.playerTicket;
	}
	
	void End()
	{
		rotating = false;
		
		// If the popup was closed meanwhile, the spin ends without awarding the prize.
		if(!popupState)
			return;
		
		PrizeBox.ins.Show(prizeItems[currentPrize], true);
		btnRotate.isEnabled = true;
		btnClose.SetActive(true);
	}

    public int ChooseWinningPiece()
    {
        List<WheelItem> tempItems = new List<WheelItem>();
        for (int i = 0; i < prizeItems.Length; i++)
        {
            // Each item is added percent times, so percent acts as a draw weight and 0 excludes
            // the item.
            for (int a = 0; a < prizeItems[i].percent; a++ )
            {
                tempItems.Add(prizeItems[i]);
            }
        }

        int randomSel = Random.Range(0, tempItems.Count);
        // A free-ball result is redrawn while its ball is already available.
        while (tempItems[randomSel].prizeType == PrizeTypes.FreeBall && BallController.ins.balls[tempItems[randomSel].ball].available)
        {
            randomSel = Random.Range(0, tempItems.Count);
        }

        WheelItem selectedPiece = tempItems[randomSel];

        // Maps the pick back to the first item with the same type, prize and ball, so identical
        // items resolve to the lowest index.
        for (int i = 0; i < prizeItems.Length; i++)
        {
            WheelItem tempItem = prizeItems[i];
            if (tempItem.prizeType == selectedPiece.prizeType && tempItem.prize == selectedPiece.prize && tempItem.ball == selectedPiece.ball)
            {
                return i;
            }
        }

        return -1;
    }


}

[System.Serializable]
public class WheelItem
{
    public PrizeTypes prizeType;
    public int prize;
    /// <summary>
    /// Ball index that ChooseWinningPiece checks against BallController availability for FreeBall
    /// prizes.
    /// </summary>
    public int ball;
    /// <summary>
    /// Draw weight: the number of entries this item gets in ChooseWinningPiece's list.
    /// </summary>
    public int percent;
    public int id;
}
