/*
 * Runs the gift box popup, which lists gifts and wishes from other players and lets the player
 * send a ball as a gift or ask for one. RequestReceived asks PGS to load gifts. The loaded list
 * then comes back through GameguruManager.giftsLoadedEvent into GiftsLoaded, which keeps it in
 * gifts and rebuilds both lists with ListGifts. The accept and reject handlers find a gift by the
 * row's GameObject name, which ListGifts sets to the gift ID, and they write a per-ball "_Gift"
 * value into UserPrefs. Every action first checks PlayCenter sign-in and asks for authentication
 * when the player is not signed in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameguruTools;

public class GiftManager : MonoBehaviour {
	
	#region Singleton
	
	private static GiftManager _ins;
	
	public static GiftManager ins
	{
		get
		{
			if(_ins == null)
				_ins = GameObject.FindObjectOfType<GiftManager>();
			
			return _ins;
		}
	}
	
	#endregion

	public GameObject	giftList;
	public GameObject	giftItem;
	public GameObject	wishList;
	public GameObject	wishItem;
	public UIToggle[]	tabToggles;
	public UILabel		emptyLabel;
	public Texture2D	defaultPhoto;
	public Texture2D	defaultGift;
	public UISprite		giftBoxIcon;
	
	[HideInInspector] public bool popupState;
	
	private Animator anim;
	/// <summary>
	/// Counts of the gift and wish rows. The Clear methods reset them and ListGifts rebuilds them;
	/// they decide which tab Show opens and the icon's colour.
	/// </summary>
	private int giftCount;
	private int wishCount;
	/// <summary>
	/// The last list delivered by giftsLoadedEvent. It stays null until the first load, and the
	/// accept handlers do nothing while it is null.
	/// </summary>
	private List<GiftRequest> gifts;

	// Use this for initialization
	void Awake () 
	{
		anim = GetComponent<Animator>();
	}

	void Start () 
	{
		if(PlayCenter.IsSignedIn())
		{
			RequestReceived();
			// Gifts the game was launched with are handled one second after the first load
			// request.
			Invoke("CheckLaunchGifts", 1);
		}
	}

	public void Show()
	{
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
		if(PlayCenter.IsSignedIn())
		{
			popupState = true;
			anim.Play ("PopupOpen");
			// The wish tab opens first whenever there is at least one pending wish; otherwise the
			// gift tab opens.
			GiftTypes lastTab = GiftTypes.GIFT;
			if(wishCount > 0) lastTab = GiftTypes.WISH;
			GoList(lastTab);
		}
		else
			PlayCenter.Authenticate();
	}

	public void Close()
	{
		SoundManager.ins.PlayFromPool (AudioType.UI_BACK);
		popupState = false;
		// Stops any photo downloads still running and cancels a pending CheckLaunchGifts call.
		StopAllCoroutines();
		CancelInvoke();
		anim.Play ("PopupClose");
	}

	public void SendGift()
	{
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
		if(PlayCenter.IsSignedIn())
		{
			PGS.SendGift(BallController.ins.balls[MenuManager.ins.selectedBall].name,
			             Localization.Get("Ball")+" "+(MenuManager.ins.selectedBall+1),
			             defaultGift);
			// Sending a gift stores 2 under "<ball name>_Gift", the same value AcceptWishWithGift
			// stores. ShowBall then redraws the selected ball.
			UserPrefs.SetInt(BallController.ins.balls[MenuManager.ins.selectedBall].name+"_Gift", 2);
			MenuManager.ins.ShowBall (MenuManager.ins.selectedBall);
			GarnodorTools.Analytics.LogEvent("Hediye Kutusu", "Hediye Edildi", BallController.ins.balls[MenuManager.ins.selectedBall].name);
		}
		else
			PlayCenter.Authenticate();
	}
	
	public void RequestGift()
	{
		if(PlayCenter.IsSignedIn())
		{
			SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
			PGS.SendWish(BallController.ins.balls[MenuManager.ins.selectedBall].name,
			             Localization.Get("Ball")+" "+(MenuManager.ins.selectedBall+1),
			             defaultGift);
			MenuManager.ins.ShowBall (MenuManager.ins.selectedBall);
			GarnodorTools.Analytics.LogEvent("Hediye Kutusu", "İstek Gönderildi", BallController.ins.balls[MenuManager.ins.selectedBall].name);
		}
		else
			PlayCenter.Authenticate();
	}

	public void AcceptGift(GameObject obj)
	{
		if(PlayCenter.IsSignedIn())
		{
			if(gifts == null) return;
			
			foreach(GiftRequest gift in gifts)
			{
				// Rows are named with the gift ID in ListGifts, so the clicked row is matched back
				// to its request this way. The row is hidden only when the accept is handled.
				if(gift.ID == obj.name)
				{
					if(AcceptGiftWithId(gift))
					{
						obj.SetActive(false);
					}
					break;
				}
			}
		}
	}
	
	public bool AcceptGiftWithId(GiftRequest gift)
	{
		if(PlayCenter.IsSignedIn())
		{
			SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
			Ball ball = BallController.ins.GetBall(gift.PayLoad);
			if(ball != null)
			{
				// If the player already owns the gifted ball, the gift is declined with
				// HandleGift(false) after a warning. It still returns true, so the row is hidden.
				if(ball.available)
				{
					MessageBox.Show(Localization.Get("Warning")+"\n"+Localization.Get("AlreadyHaveBall"),
					                MessageBoxTypes.OnlyOk, AlertTypes.Info);
					PGS.HandleGift(gift.ID, false);
					return true;
				}
				else
				{
					WheelItem item = new WheelItem();
					item.prizeType = PrizeTypes.FreeBall;
					item.ball = BallController.ins.GetBallId(gift.PayLoad);
					PrizeBox.ins.Show(item, true);
				}
				// For a ball the player does not own, PrizeBox shows it as a free ball, the gift
				// is confirmed, and "<ball name>_Gift" is set to 1.
				PGS.HandleGift(gift.ID, true);
				UserPrefs.SetInt (gift.PayLoad+"_Gift", 1);
				GarnodorTools.Analytics.LogEvent("Hediye Kutusu", "Hediye Kabul Edildi", gift.PayLoad);
				return true;
			}
			else
			{
				// An unknown ball name does not accept the gift. It reloads the list instead and
				// returns false, so the row stays.
				RequestReceived();
			}
		}
		else
			PlayCenter.Authenticate();

		return false;
	}
	
	public void RejectGift(GameObject obj)
	{
		if(PlayCenter.IsSignedIn())
		{
			SoundManager.ins.PlayFromPool (AudioType.UI_BACK);
			PGS.HandleGift(obj.name, false);
			GarnodorTools.Analytics.LogEvent("Hediye Kutusu", "Hediye Red Edildi", obj.name);
			RequestReceived();
			obj.SetActive(false);
		}
		else
			PlayCenter.Authenticate();
	}
	
	public void AcceptWish(GameObject obj)
	{
		if(PlayCenter.IsSignedIn())
		{
			if(gifts == null) return;
			
			foreach(GiftRequest gift in gifts)
			{
				if(gift.ID == obj.name)
				{
					if(AcceptWishWithGift(gift))
					{
						obj.SetActive(false);
					}
					break;
				}
			}
		}
	}
	
	public bool AcceptWishWithGift(GiftRequest gift)
	{
		if(PlayCenter.IsSignedIn())
		{
			SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
			Ball ball = BallController.ins.GetBall(gift.PayLoad);
			if(ball != null)
			{
				// A wish can only be granted for a ball the player owns. Granting confirms the
				// request, stores 2 under the ball's "_Gift" key, and reloads the list.
				if(ball.available)
				{
					PGS.HandleGift(gift.ID, true);
					UserPrefs.SetInt (gift.PayLoad+"_Gift", 2);
					MessageBox.Show(Localization.Get("Congratulations")+"\n"+Localization.Get("WishAccepted"),
					                MessageBoxTypes.OnlyOk, AlertTypes.Info);
					GarnodorTools.Analytics.LogEvent("Hediye Kutusu", "İstek Kabul Edildi", gift.PayLoad);
					RequestReceived();
					return true;
				}
				else
				{
					// When the player lacks the ball, OK in this Yes/No box moves the menu to that
					// ball and closes the popup. The method returns false, so the wish row stays
					// visible.
					MessageBox.Show(Localization.Get("Warning")+"\n"+Localization.Get("NotHaveBall"),
					                MessageBoxTypes.YesNo, AlertTypes.Info);

					MessageBox.messageOk += delegate { 
						MenuManager.ins.GotoBall(BallController.ins.GetBallId(gift.PayLoad));
						Close();
					};
				}
			}
		}
		else
			PlayCenter.Authenticate();
		
		return false;
	}
	
	public void RejectWish(GameObject obj)
	{
		if(PlayCenter.IsSignedIn())
		{
			SoundManager.ins.PlayFromPool (AudioType.UI_BACK);
			PGS.HandleGift(obj.name, false);
			GarnodorTools.Analytics.LogEvent("Hediye Kutusu", "İstek Red Edildi", obj.name);
			RequestReceived();
			obj.SetActive(false);
		}
		else
			PlayCenter.Authenticate();
	}
	
	public void ListTab(GameObject obj, bool state)
	{
		if(state)
		{
			if(obj.name == "TabGift")
				ChangeList(GiftTypes.GIFT);
			else if(obj.name == "TabWish")
				ChangeList(GiftTypes.WISH);
		}
	}	

	private void GoList(GiftTypes type)
	{
		// All toggles are cleared first, then one is set. The second argument to Set decides
		// whether the change notifies listeners.
		for(int i=0;i<tabToggles.Length;i++)
			tabToggles[i].Set(false, false);

		if(type == GiftTypes.GIFT)
			tabToggles[0].Set(true, true); 
		else if(type == GiftTypes.WISH)
			tabToggles[1].Set(true, true); 
	}

	private void ChangeList(GiftTypes type)
	{
		wishList.SetActive(false);
		giftList.SetActive(false);
		emptyLabel.text = string.Empty;
		if(type == GiftTypes.GIFT)
			giftList.SetActive(true);
		else if(type == GiftTypes.WISH)
			wishList.SetActive(true);
		
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
	}
		
	void OnEnable()
	{
		// These subscriptions are paired with the removals in OnDisable, so a disabled manager
		// stops receiving loads and reload requests.
		GameguruManager.giftsLoadedEvent += GiftsLoaded;
		GameguruManager.requestReceivedEvent += RequestReceived;
	}
	
	void OnDisable()
	{
		GameguruManager.giftsLoadedEvent -= GiftsLoaded;
		GameguruManager.requestReceivedEvent -= RequestReceived;
	}
	
	private void RequestReceived()
	{
		PGS.LoadGifts();
	}
	
	private void GiftsLoaded(List<GiftRequest> requests)
	{
		gifts = requests;
		ListGifts();
	}
	
	private void ListGifts()
	{
		ClearListGifts();
		ClearListWishs();
		
		
		// Gift and wish rows are stacked separately, each starting at y 0 and moving down by 200.
		// The third gift row, for example, sits at y -400.
		float giftPos = 0;
		float wishPos = 0;
		if(gifts != null)
		{
			foreach(GiftRequest gift in gifts)
			{
				if(gift.Type == GiftRequestType.GIFT)
				{
					GameObject item = Instantiate(giftItem) as GameObject;
					item.transform.parent = giftList.transform;
					item.transform.localScale = Vector3.one;
					item.transform.localPosition = new Vector3(0, giftPos, 0);
					item.name = gift.ID;
					GetChild.Label(item, "name").text = Localization.Get (gift.PayLoad);
					GetChild.Sprite(item, "icon").spriteName = gift.PayLoad;
					GetChild.Label(item, "label").text = Localization.Get ("GiftSent").Replace("%1", gift.SenderName);
					item.SetActive(true);
					// The sender's photo loads on its own coroutine, so rows show up before the
					// photos do.
					StartCoroutine(DownloadPhoto(gift.SenderIconURI, GetChild.Texture(item, "photo"))); 
					
					giftPos -= 200;
					giftCount++;
				}
				else if(gift.Type == GiftRequestType.WISH)
				{
					GameObject item = Instantiate(wishItem) as GameObject;
					item.transform.parent = wishList.transform;
					item.transform.localScale = Vector3.one;
					item.transform.localPosition = new Vector3(0, wishPos, 0);
					item.name = gift.ID;
					GetChild.Label(item, "name").text = Localization.Get (gift.PayLoad);
					GetChild.Sprite(item, "icon").spriteName = gift.PayLoad;
					GetChild.Label(item, "label").text = Localization.Get ("GiftRequest").Replace("%1", gift.SenderName);
					item.SetActive(true);
					StartCoroutine(DownloadPhoto(gift.SenderIconURI, GetChild.Texture(item, "photo"))); 
				    
					wishPos -= 200;
					wishCount++;
				}
			}
		}

		// The gift box icon turns purple while any gift or wish is pending and white when both
		// lists are empty.
		if(giftCount > 0 || wishCount > 0)
			giftBoxIcon.color = Colors.purple;
		else
			giftBoxIcon.color = Colors.white;
	}
	
	private void ClearListGifts()
	{
		giftCount = 0;
		// Any child named "item" is kept. Destroy in Unity takes effect later, at the end of the
		// frame, so childCount and the indices stay stable during this loop.
		for(int i=0;i<giftList.transform.childCount;i++)
		{
			if(giftList.transform.GetChild(i).name != "item")
				Destroy(giftList.transform.GetChild(i).gameObject);
		}
	}
	
	private void ClearListWishs()
	{
		wishCount = 0;
		for(int i=0;i<wishList.transform.childCount;i++)
		{
			if(wishList.transform.GetChild(i).name != "item")
				Destroy(wishList.transform.GetChild(i).gameObject);
		}
	}
	
	IEnumerator DownloadPhoto(string url, UITexture photo)
	{
		// A null or empty URL leaves the photo as it is. A failed download falls back to
		// defaultPhoto. Both paths size the photo to 70 by 70.
		if(url != null && url != string.Empty)
		{
			WWW photoTex = new WWW(url);
			yield return photoTex;
			if (photoTex.error == null)
			{
				photo.mainTexture = photoTex.texture;
				photo.width = 70;
				photo.height = 70;   
			} 
			else 
			{
				photo.mainTexture = defaultPhoto;
				photo.width = 70;
				photo.height = 70;   
			}
		}
	}
	
	private void CheckLaunchGifts()
	{
		// Launch gifts are fetched before the sign-in check. If the player is signed out and gifts
		// are pending, the code asks for authentication; if signed in, each gift or wish is
		// accepted as if its button had been clicked.
		List<GiftRequest> gifts = PGS.GetLaunchGifts();
		if(PlayCenter.IsSignedIn())
		{
			if(gifts != null)
			{
				foreach(GiftRequest gift in gifts)
				{
					if(gift.Type == GiftRequestType.GIFT)
						AcceptGiftWithId(gift);
					else if(gift.Type == GiftRequestType.WISH)
						AcceptWishWithGift(gift);
				}
			}
		}
		else if(gifts != null && gifts.Count > 0)
			PlayCenter.Authenticate();
	}
}
