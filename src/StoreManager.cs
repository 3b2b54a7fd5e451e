/*
 * Runs the in-game store popup: it fills the coin and ticket price lists, builds the free-offer
 * list, and turns the results of store purchases and outside actions into coins, tickets, rooms or
 * balls. Start registers every store id, asks the store for product details, caches prices on the
 * pack data and in UserPrefs, then refreshes the labels. Purchases go ProductPurchase, then
 * PurchaseSuccess, then a Collect method, and free offers go from a Btn method through
 * OnApplicationPause to CollectFreePack or CollectGameOffer. The currentProduct and productTimer
 * fields carry the pending action from the button press to the callback that grants it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class StoreManager : MonoBehaviour {

	#region Public Variables

	/// <summary>
	/// GameObject of "CoinList" page
	/// </summary>
	public GameObject coinList;
	/// <summary>
	/// GameObject of "TicketList" page
	/// </summary>
	public GameObject ticketList;
	/// <summary>
	/// GameObject of "FreeList" page
	/// </summary>
	public GameObject freeList;
	/// <summary>
	/// UIToggle components of Tab's
	/// </summary>
	public UIToggle[] tabToggles;
	/// <summary>
	/// Empty text of FreeList
	/// </summary>
	public UILabel emptyLabel;
	/// <summary>
	/// Prices of all in-app purchase products
	/// </summary>
	[HideInInspector]
	public Dictionary<string,IAPProduct> productInfos;
	/// <summary>
	/// Popup state
	/// </summary>
	[HideInInspector]
	public bool popupState;
	/// <summary>
	/// Control state of the rank players
	/// </summary>
	[HideInInspector]
	public bool rankChanged;
	
	#endregion
	
	#region Private Variables

	/// <summary>
	/// Current product id
	/// </summary>
	string currentProduct = String.Empty;
	/// <summary>
	/// Control state of the "FreeList" page
	/// </summary>
	bool freeListEmpty = false;
	/// <summary>
	/// Timer of in-app purchase
	/// </summary>
	float productTimer = 0f;
	/// <summary>
	/// Animator component
	/// </summary>
	Animator anim;
	#endregion
	
	#region Singleton

	static StoreManager _ins;
	/// <summary>
	/// Lazy lookup: the first read searches the scene for a StoreManager and caches it, so later
	/// reads skip the search while that object lives.
	/// </summary>
	public static StoreManager ins{
		get{
			if(_ins == null)
				_ins = FindObjectOfType(typeof(StoreManager)) as StoreManager;
			return _ins;
		}
	}
	#endregion
	
	void Awake(){
		//Obtain the components in advance, the reference is clearer this way
		anim = GetComponent<Animator>();
		// The popup child starts hidden and the panel fully transparent; Show brings it in through
		// the "PopupOpen" animation.
		GetChild.Object (gameObject, "Popup").SetActive(false);
		GetComponent<UIPanel>().alpha = 0;
		// Created here rather than in Start so the dictionary exists before Start adds keys to it
		// and before the store callback fills it.
		productInfos = new Dictionary<string, IAPProduct>();
	}
	void Start(){
		foreach(string id in OnlineSettings.ins.skus){
			// Each store id is registered with a null value so the key exists before the store
			// answers; ProductPurchase later reads the product's price, currency and title from
			// this entry.
			productInfos.Add(id,null);
		}
		
		//Initialize in-app-purchase with the public key of the application
		IAP.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		
		//Verify the signatures of purchases automatically
		GoogleIAB.setAutoVerifySignatures( true );
		//Return to required details of items on sale to the server 
		IAP.requestProductData(OnlineSettings.ins.skus, OnlineSettings.ins.skus, productList => {
			
			foreach(var product in productList){
				// The null placeholder from Start is replaced by the product the store returned.
				productInfos[product.productId] = product;	
				//Save backup  the prices locally in case of being unable to obtain prices from the server
				if(product.productId.Substring(0,4) == "coin"){
					var coinPack = OnlineSettings.GetCoinPackWithID(product.productId);
					if(coinPack != null){
						coinPack.price = product.price;
						UserPrefs.SetString(coinPack.id+"_Price",product.price);
					}
				}
				if(product.productId.Substring(0,4) == "tick"){
					var ticketPack = OnlineSettings.GetTicketPackWithID(product.productId);
					if(ticketPack != null){
						ticketPack.price = product.price;
						UserPrefs.SetString(ticketPack.id+"_Price",product.price);
					}
				}
				if(product.productId.Substring(0,4) == "room"){
					var roomPack = OnlineSettings.GetRoomPackWithID(product.productId);
					if(roomPack != null){
						roomPack.price = product.price;
						UserPrefs.SetString(roomPack.id+"_Price",product.price);
					}
				}
			}
			// Runs only after the prices are stored, so the labels show store prices instead of
			// the saved ones.
			SetProductsAndPrices();

			//Control the previous purchases
			PreviousPurchasedItems(IAP.androidPurchasedItems);			
		});
	}
	void OnEnable(){
		//Add event handler
		OnlineSettings.settingsReady+=SettingsChanged;
		// Both settings events share one handler, so a first load and a later change rebuild the
		// lists the same way.
		OnlineSettings.settingsChanged+=SettingsChanged;
		
		//Add event handler
		Prime31.GPGManager.authenticationSucceededEvent += PlayGameAuthenticationSucceeded;
		Prime31.GPGManager.authenticationFailedEvent += PlayGameAuthenticationFailed;
	}
	/// <summary>
	/// Mirrors OnEnable so a disabled store keeps no handlers on the static events.
	/// </summary>
	void OnDisable(){
		//Remove event handler
		OnlineSettings.settingsReady-=SettingsChanged;
		OnlineSettings.settingsChanged-=SettingsChanged;
		
		//Remove event handler
		Prime31.GPGManager.authenticationSucceededEvent -= PlayGameAuthenticationSucceeded;
		Prime31.GPGManager.authenticationFailedEvent -= PlayGameAuthenticationFailed;
	}
	
	void PlayGameAuthenticationSucceeded( string param ){
		// Sign-in results are ignored unless the sign-in started from BtnGoogleLogin, which sets
		// currentProduct to "googleLogin".
		if(currentProduct == "googleLogin"){
			FreePackData gLogin = OnlineSettings.GetFreePackWithID("googleLogin");
			if(gLogin != null && gLogin.collected == false){
				GarnodorTools.Analytics.LogEvent("Bedavalar","Google Giriş", String.Empty);
				CollectFreePack(gLogin);
			}else{
				// The bonus is already taken, so only the waiting box from BtnGoogleLogin is
				// closed.
				MessageBox.Dismiss();
			}
		}
	}
	void PlayGameAuthenticationFailed( string error ){
		if(currentProduct == "googleLogin"){
			MessageBox.Dismiss();
		}
	}

	#region Show And Close
	public void ShowFreeOffers(){
		Show(ListTypes.Free);
	}
	public void Show(ListTypes type){
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON );
		popupState = true;
		anim.Play("PopupOpen");
		// Settings are preset, then both lists are rebuilt, then the tab is chosen, so the page
		// that opens already shows current data.
		OnlineSettings.ins.PresetSettings();
		SettingsChanged();
		GoList(type);
	}
	public void Close(){
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK );
		popupState = false;
		// Stopping invokes also drops a pending CollectPlusOne, so closing within five seconds of
		// BtnPlusOne grants no reward.
		StopAllCoroutines();
		CancelInvoke();
		anim.Play("PopupClose");
	}
	#endregion
	#region Change List
	
	/// <summary>
	/// Handles tab toggles by GameObject name; only the toggle turning on acts, and unknown names
	/// do nothing.
	/// </summary>
	public void ListTab(GameObject obj, bool state){
		if(state){
			if(obj.name == "TabCoin"){
				ChangeList(ListTypes.Coin);
			}else if (obj.name == "TabTicket"){
				ChangeList(ListTypes.Ticket);
			}else if (obj.name == "TabFree"){
				ChangeList(ListTypes.Free);
			}
		}
	}
	void GoList(ListTypes type){
		// Every toggle is cleared first so at most one tab ends up selected.
		for (int i = 0; i < tabToggles.Length; i++) {
			tabToggles[i].Set(false,false);			
		}
		
		if(type == ListTypes.Coin){
			// The array order is Coin, Free, Ticket, so index 1 is Free and index 2 is Ticket; the
			// inspector order must match this.
			tabToggles[0].Set(true,true);
		}else if(type == ListTypes.Free){
			tabToggles[1].Set(true,true);
		}else if(type == ListTypes.Ticket){
			tabToggles[2].Set(true,true);
		}
	}
	public void ChangeList(ListTypes type){
		// All three pages are hidden and the empty text cleared before one page is shown, so
		// switching never leaves two pages visible.
		coinList.SetActive(false);
		ticketList.SetActive(false);
		freeList.SetActive(false);
		emptyLabel.text = String.Empty;
		if(type == ListTypes.Coin){
			coinList.SetActive(true);
		}else if(type == ListTypes.Ticket){
			ticketList.SetActive(true);
		}else if(type == ListTypes.Free){
			freeList.SetActive(true);
			// The empty text uses the flag set by the last SetFreeAndGameOffers run.
			if(freeListEmpty)
				emptyLabel.text = Localization.Get("NoFreeOfferLeft");
		}
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON );
	}
	#endregion
	#region Android Purchase

	void PreviousPurchasedItems(List<GooglePurchase> purchases){
		List<string> productIds = new List<string>();
		// Purchases still held by the store account are gathered by product id.
		foreach(GooglePurchase purchase in purchases){
			productIds.Add(purchase.productId);
		}
		
		if(productIds.Count > 0){
			// Consuming them lets the same consumable ids be bought again; nothing is granted to
			// the player here.
			GoogleIAB.consumeProducts( productIds.ToArray() );
		}
	}
	public void ProductPurchase(string product){
		currentProduct = product;
		MessageBox.Show("PleaseWait",MessageBoxTypes.Wait,AlertTypes.Info); 
		// The callback runs when the store finishes; success grants the pack through
		// PurchaseSuccess, failure swaps the waiting box for a warning.
		IAP.purchaseConsumableProduct( product, (bool success, string message) => {
			// This block is called when the consumable purchase completes
			if(success){
				PurchaseSuccess(product);
				// The transaction id sent to analytics is a random positive integer, and the price
				// fields come from the productInfos entry filled in Start.
				GarnodorTools.Analytics.LogItem(UnityEngine.Random.Range(1,int.MaxValue).ToString(),"PlayStore",productInfos[product].priceAmount,productInfos[product].currencyCode,productInfos[product].title,product);
			}else{
				MessageBox.Show("ProcessFailed",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
				GarnodorTools.Analytics.LogEvent("Mağaza","Satış Başarısız (Android) ",message);
			}
		});
	}
	#endregion

	void BtnRestore() {}
	void ProductRestoreFinished() 
	{ 
		MessageBox.Dismiss();
	}
	void ProductCancelled( string error ) 
	{ 
		MessageBox.Dismiss();
	}
	#region Settings Changed
	void SettingsChanged(){
		SetProductsAndPrices();
		SetFreeAndGameOffers();
	}
	
	void SetProductsAndPrices(){

		// Runs for i = 1, 2, 3, so child "coin2" shows the pack "coin2.bouncesoccer"; the ticket
		// loop below follows the same pattern.
		for (int i = 1; i < 4 ; i++) {
		
			GameObject cPack  = GetChild.Object(coinList,"coin"+i);
			CoinPackData cData = OnlineSettings.GetCoinPackWithID("coin"+i+".bouncesoccer");
			// "n0" prints the amount with group separators and no decimals, e.g. 12500 becomes
			// "12,500" under an English culture, and the bracket markup colors the currency
			// symbol.
			GetChild.Label(cPack,"value").text = String.Format("{0:n0}[FED518]©[-]",cData.coins);
			GetChild.Label(cPack,"price").text = cData.price;
		}
		// The grid component is enabled again after the labels change.
		coinList.GetComponent<UIGrid>().enabled = true;
		
		for (int i = 1; i < 4 ; i++) {
			
			GameObject tPack  = GetChild.Object(ticketList,"ticket"+i);
			TicketPackData tData = OnlineSettings.GetTicketPackWithID("ticket"+i+".bouncesoccer");
			GetChild.Label(tPack,"value").text = String.Format("{0:n0}[5bac2f]®[-]",tData.tickets);
			GetChild.Label(tPack,"price").text = tData.price;
		}
		ticketList.GetComponent<UIGrid>().enabled = true;
	}
	public void SetFreeAndGameOffers(){
		bool found = false;
		bool notificationFound = false;
		float listX = 0f;

		// Every footer button is hidden first; the checks below turn on at most one of them, from
		// the first offer that claims the notification.
		if(MenuManager.ins != null){
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnRateUs").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnPlusOne").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnInvite").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnGameOffer").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnMoreGames").SetActive(false);
			MenuManager.ins.boxGameId.name = "Id";
		}

		GameObject freeObject;
	
		// Each shown card is placed at listX and moves it 285 units right, e.g. RateUs at 0, two
		// game offers at 285 and 570, then WatchVideo at 855.
		FreePackData rateUs = OnlineSettings.GetFreePackWithID("rateUs");
		//If the bonus has not been taken yet
		if(rateUs != null && rateUs.collected == false){
			GetChild.Object(freeList, "RateUs").SetActive(rateUs.show);
			if(rateUs.show){
				GetChild.Object(freeList, "RateUs").transform.localPosition = new Vector3(listX,0,0);
				listX += 285f;
				GetChild.Label(freeList, "RateUs", "coins").text = String.Format("{0:n0}[FED518]©[-]",rateUs.coins);
				//The notification is shown a limited number of times
				if(notificationFound == false && MainManager.rateShow < 5){
					GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnRateUs").SetActive(true);
					GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon" ).SetActive(true);
					GetChild.Label(MenuManager.ins.footerFreeOffers, "Balloon","Label" ).text = String.Format("{0:n0}[FED518]©[-]",rateUs.coins);
					MainManager.rateShow++;
					notificationFound = true;
				}
				found = true;
			}
		}else{
			GetChild.Object(freeList, "RateUs").SetActive(false);
		}

		// Cards from the last rebuild are removed before new ones are made; Unity destroys objects
		// at the end of the frame, so the child indices do not shift during this loop.
		for (int i = 0; i < freeList.transform.childCount; i++) {
			if(freeList.transform.GetChild(i).tag == "GameOffer"){
				Destroy(freeList.transform.GetChild(i).gameObject);
			}
		}

		//Loop a request of server
		if(OnlineSettings.ins.settings.gameOffers != null){
			foreach (GameOfferData gameOffer in OnlineSettings.ins.settings.gameOffers) {
				//If the bonus have not been taken yet and the game, which offered bonus for, is not installed yet
				if(gameOffer.collected == false && GarnodorTools.Sharing.IsAppInstalled(gameOffer.package) == false){
					//Create new object
					freeObject = Instantiate(GetChild.Object(freeList, "GameOffer")) as GameObject;
					// Each clone copies the hidden "GameOffer" template and is named with the
					// offer id, which BtnGameOffers later uses for its lookup.
					freeObject.transform.parent = freeList.transform;
					freeObject.transform.localScale = Vector3.one;
					freeObject.transform.localPosition = new Vector3(listX,0,0);
					freeObject.name = gameOffer.id;
					freeObject.tag = "GameOffer";
					freeObject.SetActive(true);
					listX += 285f;
					
					//Set content of free box
					GetChild.Label(freeObject,"name").text = gameOffer.name;
					GetChild.Label(freeObject,"url").text = gameOffer.url;
					GetChild.Label(freeObject,"coins").text = String.Format("{0:n0}[FED518]©[-]",gameOffer.coins);
					//If the icon has been downloaded
					if(gameOffer.texture != null){
						UITexture uiTexture = GetChild.Texture(freeObject,"icon");
						uiTexture.mainTexture = gameOffer.texture;
						uiTexture.width = 100;
						uiTexture.height = 100;
					}
					found = true;
					
					//Set content of Extra Box
					MenuManager.ins.boxGamePrize = gameOffer.coins;
					GetChild.Label(MenuManager.ins.boxes,"BoxGame","Label").text = gameOffer.name;
					MenuManager.ins.boxGameId.name = gameOffer.id;
					//If the icon has been downloaded
					if(gameOffer.texture != null){
						UITexture uiTexture = GetChild.Texture(MenuManager.ins.boxes,"BoxGame","Icon");
						uiTexture.mainTexture = gameOffer.texture;
						uiTexture.width = 100;
						uiTexture.height = 100;
					}
					//If there is no found notification yet
					if(notificationFound == false){
						//Showing  urgent informations
						GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnGameOffer").SetActive(true);
						GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon" ).SetActive(true);
						GetChild.Label(MenuManager.ins.footerFreeOffers, "Balloon","Label" ).text = String.Format("{0:n0}[FED518]©[-]",gameOffer.coins);
						//Set content of emergency button
						MenuManager.ins.gameOfferId.name  = gameOffer.id;
						//If the icon has been downloaded
						if(gameOffer.texture != null){
							UITexture uiTexture =GetChild.Texture(MenuManager.ins.footerFreeOffers, "BtnGameOffer", "Icon");
							uiTexture.mainTexture = gameOffer.texture;
							uiTexture.width = 60;
							uiTexture.height = 60;
						}
						notificationFound = true;
					}
				}
			}
		}
		
		// The template stays hidden; only the clones made above are visible.
		GetChild.Object(freeList, "GameOffer").SetActive(false);

		FreePackData watchVideo = OnlineSettings.GetFreePackWithID("watchVideo");
		// Seconds since 1970 measured from local time, the same form BtnVideo stores under
		// "VideoWatchedTime".
		int now = (int)(System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
		// The video card shows while its bonus is not collected, or once more than 120 seconds
		// have passed since the last watch, e.g. watched at 1000 and now 1121 gives 121, so it
		// shows.
		if(watchVideo != null && (watchVideo.collected == false || now - UserPrefs.GetInt("VideoWatchedTime",0)  > 120f)){
			GetChild.Object(freeList, "WatchVideo").SetActive(watchVideo.show);
			if(watchVideo.show){
				GetChild.Object(freeList, "WatchVideo").transform.localPosition = new Vector3(listX,0,0);
				listX += 285f;
				GetChild.Label(freeList, "WatchVideo", "coins").text = String.Format("{0:n0}[FED518]©[-]",watchVideo.coins);	
				found = true;
			}
		}else{
			GetChild.Object(freeList, "WatchVideo").SetActive(false);
		}
		FreePackData googleLogin = OnlineSettings.GetFreePackWithID("googleLogin");
		if(googleLogin != null && googleLogin.collected == false){
			GetChild.Object(freeList, "GoogleLogin").SetActive(googleLogin.show);
			if(googleLogin.show){
				GetChild.Object(freeList, "GoogleLogin").transform.localPosition = new Vector3(listX,0,0);
				listX += 285f;
				GetChild.Label(freeList, "GoogleLogin", "coins").text = String.Format("{0:n0}[FED518]©[-]",googleLogin.coins);
				found = true;
			}
		}else{
			GetChild.Object(freeList, "GoogleLogin").SetActive(false);
		}

		FreePackData invite = OnlineSettings.GetFreePackWithID("inviteFriends");
		if(invite != null && invite.collected == false){
			GetChild.Object(freeList, "InviteFriends").SetActive(invite.show);
			if(invite.show){
				GetChild.Object(freeList, "InviteFriends").transform.localPosition = new Vector3(listX,0,0);
				listX += 285f;
				GetChild.Label(freeList, "InviteFriends", "coins").text = String.Format("{0:n0}[FED518]©[-]",invite.coins);
				if(notificationFound == false){
					GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnInvite").SetActive(true);
					GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon" ).SetActive(true);
					GetChild.Label(MenuManager.ins.footerFreeOffers, "Balloon","Label" ).text = String.Format("{0:n0}[FED518]©[-]",invite.coins);  
					notificationFound = true;
				}
				found = true;
			}
		}else{
			GetChild.Object(freeList, "InviteFriends").SetActive(false);
		}

		FreePackData plusOne = OnlineSettings.GetFreePackWithID("googlePlusOne");
		if(plusOne != null && plusOne.collected == false){
			GetChild.Object(freeList, "GooglePlusOne").SetActive(plusOne.show);
			if(plusOne.show){
				GetChild.Object(freeList, "GooglePlusOne").transform.localPosition = new Vector3(listX,0,0);
				listX += 285f;
				GetChild.Label(freeList, "GooglePlusOne", "coins").text = String.Format("{0:n0}[FED518]©[-]",plusOne.coins);
				if(notificationFound == false){
					GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnPlusOne").SetActive(true);
					GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon" ).SetActive(true);
					GetChild.Label(MenuManager.ins.footerFreeOffers, "Balloon","Label" ).text = String.Format("{0:n0}[FED518]©[-]",plusOne.coins);  
					notificationFound = true;
				}
				found = true;
			}
		}else{
			GetChild.Object(freeList, "GooglePlusOne").SetActive(false);
		}

		// The flag is kept so ChangeList can show the empty text when the Free tab is opened
		// later.
		if(found){
			freeListEmpty = false;
			emptyLabel.text = String.Empty;
		}else{
			freeListEmpty = true;
			emptyLabel.text = Localization.Get("NoFreeOfferLeft");
		}

		// With no offer claiming the footer, the balloon is hidden and the more-games button is
		// shown in its place.
		if(notificationFound == false){
			GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon" ).SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnMoreGames").SetActive(true);
		}
	}
	#endregion
	
	#region  Process upon a success
	
	void PurchaseSuccess(string productName){
		// The four-character prefix picks the pack type, as in Start; "ball" packs are granted
		// here even though Start does not cache their prices.
		if(productName.Substring(0,4) == "coin"){
			var coinPack = OnlineSettings.GetCoinPackWithID(productName);
			if(coinPack != null){
				CollectCoin(coinPack);
			}
		}
		if(productName.Substring(0,4) == "tick"){
			var ticketPack = OnlineSettings.GetTicketPackWithID(productName);
			if(ticketPack != null){
				CollectTicket(ticketPack);
			}
		}
		if(productName.Substring(0,4) == "room"){
			var roomPack = OnlineSettings.GetRoomPackWithID(productName);
			if(roomPack != null){
				CollectRoom(roomPack);
			}
		}
		if(productName.Substring(0,4) == "ball"){
			var ballPack = OnlineSettings.GetBallPackWithID(productName);
			if(ballPack != null){
				CollectBall(ballPack);
			}
		}
	}
	void OnApplicationPause(bool state){
		//When the in-app purchase page is opened or google play app is opened
		if(state == false&& currentProduct != String.Empty && currentProduct != "googleLogin"){
			FreePackData item = OnlineSettings.GetFreePackWithID(currentProduct);
			if(item != null){
				// The video bonus can be granted again after it is collected; other free packs are
				// granted once.
				if(item.collected == false  || item.id == "watchVideo"){
					// Resuming within three seconds of the button press counts as a failed action,
					// e.g. press at 10 s and return at 12 s fails, while a return at 14 s grants
					// the pack.
					if(Time.realtimeSinceStartup > productTimer + 3f){
						CollectFreePack(item);
					}else{
						MessageBox.Show("ProcessFailed",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
					}
				}
			}
			GameOfferData gameItem = OnlineSettings.GetGameOfferWithID(currentProduct);
			if(gameItem != null){
				// A game offer pays only if its button was pressed (started) and the game is now
				// installed.
				if(gameItem.collected == false  && gameItem.started == true){
					if(GarnodorTools.Sharing.IsAppInstalled(gameItem.package) == true){
						CollectGameOffer(gameItem);
					}else{
						MessageBox.Show("ProcessFailed",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
					}
				}
			}
			// Cleared so a later resume cannot grant the same action twice.
			currentProduct = String.Empty;
		}
	}
	void CollectCoin(CoinPackData coinPack){
		//Set Ad panel status
		if(coinPack.id == "coin3.bouncesoccer"){
			UserPrefs.SetBool("AdsHide",true);
		}
		MainManager.playerCoin += coinPack.coins;
		MessageBox.Show(Localization.Get("PurchaseSuccess").Replace("%1",String.Format("{0:n0}[FED518]©[-]",coinPack.coins)),MessageBoxTypes.OnlyOk,AlertTypes.Congrats);
		// The coin display refreshes when the player confirms the message, not at once.
		MessageBox.messageOk += CoinPackCollected;
		GarnodorTools.Analytics.LogEvent("Jetonlar","Satın Alındı",coinPack.id);
	}
	void CoinPackCollected(){
		MenuManager.ins.RefreshCoin();
	}
	void CollectTicket(TicketPackData ticketPack){
		//Set Ad panel status
		if(ticketPack.id == "ticket3.bouncesoccer"){
			UserPrefs.SetBool("AdsHide",true);
		}
		MainManager.playerTicket += ticketPack.tickets;
		MessageBox.Show(Localization.Get("PurchaseSuccess").Replace("%1",String.Format("{0:n0}[5bac2f]®[-]",ticketPack.tickets)),MessageBoxTypes.OnlyOk,AlertTypes.Congrats);
		MessageBox.messageOk += TicketPackCollected;
		GarnodorTools.Analytics.LogEvent("Biletler","Satın Alındı",ticketPack.id);
	}
	void TicketPackCollected(){
		MenuManager.ins.RefreshCoin();
	}
	void CollectRoom(RoomPackData roomPack){
		// Ownership is stored as a bool under the room pack id.
		UserPrefs.SetBool(roomPack.id,true);
		MessageBox.Show(Localization.Get("PurchaseSuccess").Replace("%1",""),MessageBoxTypes.OnlyOk,AlertTypes.Congrats);
		// The lambda keeps roomPack so the OK handler knows which room to act on.
		MessageBox.messageOk += () => RoomPackCollected(roomPack);
		GarnodorTools.Analytics.LogEvent("Odalar","Satın Alındı",roomPack.id);
	}
	void RoomPackCollected(RoomPackData roomPack){
		// The room list is rebuilt only if the player is on the rooms page; the gift ball is given
		// either way.
		if(MenuManager.ins.currentPage == Pages.Rooms){
			MultiPlayer.ins.ListRooms();
		}
		MultiPlayer.ins.GiveGiftBall(roomPack.id);
	}
	void CollectBall(BallPackData ballPack){
		MenuManager.ins.UnlockBall(ballPack.name);
		MessageBox.Show(Localization.Get("PurchaseSuccess").Replace("%1",""),MessageBoxTypes.OnlyOk,AlertTypes.Congrats);
		GarnodorTools.Analytics.LogEvent("Toplar","Satın Alındı (Nakit)",ballPack.name);
	}

	void CollectFreePack(FreePackData freePack){
		MainManager.playerCoin += freePack.coins;
		// The flag is set on the entry the settings return for this id, and is also saved under
		// the id so it persists.
		OnlineSettings.GetFreePackWithID(freePack.id).collected = true;
		UserPrefs.SetBool(freePack.id,true);
		MessageBox.Show(Localization.Get("ProcessSuccess").Replace("%1",String.Format("{0:n0}[FED518]©[-]",freePack.coins)),MessageBoxTypes.OnlyOk,AlertTypes.Congrats);
		MessageBox.messageOk += FreePackCollected;
		// Rebuilding at once removes the collected card and can move the footer notification to
		// the next offer.
		SetFreeAndGameOffers();
	}

	void FreePackCollected(){
		MenuManager.ins.RefreshCoin();
	}

	void CollectGameOffer(GameOfferData gamePack){
		GarnodorTools.Analytics.LogEvent("Bedavalar","Oyun İndir", gamePack.name);
		MainManager.playerCoin += gamePack.coins;
		OnlineSettings.GetGameOfferWithID(gamePack.id).collected = true;
		UserPrefs.SetBool(gamePack.id,true);
		// The list is rebuilt before the message here, the reverse of CollectFreePack.
		SetFreeAndGameOffers();
		MessageBox.Show(Localization.Get("ProcessSuccess").Replace("%1",String.Format("{0:n0}[FED518]©[-]",gamePack.coins)),MessageBoxTypes.OnlyOk,AlertTypes.Congrats);
		MessageBox.messageOk += GameOfferCollected;
	}
	void GameOfferCollected(){
		MenuManager.ins.RefreshCoin();
	}

	#endregion
	
	#region  Free Button Clicks
	
	//Rate us button
	public void BtnRate(){
		GarnodorTools.Analytics.LogEvent("Bedavalar","Yorum Yap", String.Empty);
		// The timer starts at the click, and OnApplicationPause grants the bonus only if the
		// player returns more than three seconds later.
		currentProduct = "rateUs";
		productTimer = Time.realtimeSinceStartup;
		Application.OpenURL("market://details?id=mobi.garnodor.bouncesoccer");
	}
	//Video button
	public void BtnVideo(){
		GarnodorTools.Analytics.LogEvent("Bedavalar","Video İzle", String.Empty);
		currentProduct = "watchVideo";
		productTimer = Time.realtimeSinceStartup;
		// The watch time is saved at the click, before the ad plays; SetFreeAndGameOffers measures
		// its 120-second wait from this value.
		var now = (int)(System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
		UserPrefs.SetInt("VideoWatchedTime",now);
		// currentProduct and the timer are set even when no ad is available, so the resume check
		// still runs.
		if(HZIncentivizedAd.isAvailable("default")){
			HZIncentivizedAd.show("default");
		}
	}
	//Google Login button
	public void BtnGoogleLogin(){
		// The reward comes through PlayGameAuthenticationSucceeded or
		// PlayGameAuthenticationFailed, which both test this value.
		currentProduct = "googleLogin";
		MessageBox.Show("PleaseWait",MessageBoxTypes.Wait,AlertTypes.Info);
		//Controlling  user sign in
		MainManager.rejectedSignIn = false;
		PlayCenter.Authenticate();
	}
	
	//Google Plus One button
	public void BtnPlusOne(){
		GarnodorTools.Analytics.LogEvent("Bedavalar","Google PlusOne", String.Empty);
		// Clearing currentProduct keeps OnApplicationPause from acting; the reward comes from the
		// five-second Invoke instead.
		currentProduct = String.Empty;
		Invoke("CollectPlusOne",5f);
		MessageBox.Show("PleaseWait",MessageBoxTypes.Wait,AlertTypes.Info);
		GarnodorTools.Sharing.PlusOne("https://market.android.com/details?id=mobi.garnodor.bouncesoccer");
	}
	
	void CollectPlusOne(){
		FreePackData plusOne = OnlineSettings.GetFreePackWithID("googlePlusOne");
		// No check of collected here; CollectFreePack credits the coins whenever the pack exists.
		if(plusOne != null){
			CollectFreePack(plusOne);
		}
	}
	
	//Friend Invitation button
	public void BtnInviteFriends(){
		//If it is appropriate to send an e-mail
		if(GarnodorTools.Sharing.isMethodAvailable(GarnodorTools.SharingMethod.Email)){
			// The invite only starts when email sharing is available, and then pays out through
			// the same resume check as rate-us.
			GarnodorTools.Analytics.LogEvent("Bedavalar","Arkadaş Daveti", String.Empty);
			currentProduct = "inviteFriends";
			productTimer = Time.realtimeSinceStartup;
			GarnodorTools.Sharing.EmailInvite(Localization.Get("InviteSubject"),Localization.Get("InviteText") + "\n\nhttp://invite.example/bouncysoccer");
		}else{
			currentProduct = String.Empty;
			MessageBox.Show("EmailSharingFailed",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
		}
	}
	
	//Game bonus buttons
	public void BtnGameOffers(GameObject obj){
		// The button's name is the offer id given to the clone when the free list was built.
		var gamePack = OnlineSettings.GetGameOfferWithID(obj.name);
		
		if(gamePack != null){
			currentProduct = gamePack.id;
			gamePack.started = true;
			// Saving the started flag under id + "_Started" keeps it across restarts;
			// OnApplicationPause requires it before paying.
			UserPrefs.SetBool(gamePack.id+"_Started",true);
			Application.OpenURL(gamePack.url);
		}
	}
	#endregion
	
	#region In-App Purchases
	
	public void BtnPurchase(GameObject obj){
		// The button's GameObject name must be the store product id, e.g. "coin1.bouncesoccer".
		ProductPurchase(obj.name);
	}
	#endregion
}
