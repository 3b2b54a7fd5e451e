/*
 * Runs a bonus word popup: a target word saved in UserPrefs appears in letter slots, and each
 * letter already found is coloured orange. Paying a ticket lets the player pick one of the
 * face-down cards, each dealt a random letter of the word. Update then steps the chosen card
 * through slide, flip-shut and flip-open phases, driven by flags. When the card is open, GotoWord
 * flies its letter to the matching slot and saves that letter as found. Once every letter is found
 * it shows a coin prize and picks a new word. UserPrefs keys "TargetWord" and word_letter keep
 * progress across sessions.
 */
using UnityEngine;
using System.Collections;

public class WordManager : MonoBehaviour
{
	private const int gamePrice=1;
    static WordManager _ins;
    public static WordManager ins
    {
        get
        {
            // The first access searches the scene; if no WordManager exists this returns null and
            // searches again on every later access.
            if (_ins == null) _ins = FindObjectOfType<WordManager>();
            return _ins;
        }
    }

    public UILabel tickets, label, prizeLabel;
    public UILabel[] letters;
    public GameObject[] cards;
    public string[] words;

    [HideInInspector]
    public bool popupState;

    private Animator anim;
    /// <summary>
    /// The three animation flags are consecutive phases, and at most one is true at a time.
    /// gameReady stays true from payment until InitCards clears it, and while it is true BtnCard
    /// ignores clicks.
    /// </summary>
    private bool cardSelecting = false, cardRotating = false, cardOpening = false, gameReady = false;
    private int currentCard = 0;
    private string currentWord = "";
    WheelItem prize;

    void Start()
    {
        anim = GetComponent<Animator>();
        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<UIPanel>().alpha = 0;

		// Replaces %1 in the localized text with the price in an NGUI colour tag, for example
		// "[5bac2f]1 Ticket[-]".
		label.text = Localization.Get("CompleteWordComment").Replace("%1", "[5bac2f]"+gamePrice+" " + Localization.Get("Ticket") + "[-]");
        // An empty saved word means none has been chosen yet, so one is picked before InitWord
        // reads it back.
        if (UserPrefs.GetString("TargetWord", "") == "")
            SelectNewWord();
        InitWord();
        InitCards();
    }

    void Update()
    {
        // Slide phase: x lays cards out from -288; each other card advances x by 40, and the
        // chosen card gets 188 before and 228 after. With currentCard 2 of six, the targets are
        // -288, -248, -20, 208, 248, 288.
        if (cardSelecting)
        {
            float x = 0;
            for (int i = 0; i < cards.Length; i++)
            {
                if (i < currentCard)
                {
                    cards[i].transform.localPosition = Vector3.Lerp(cards[i].transform.localPosition, new Vector3(x - 288, 0, 0), Time.deltaTime * 5);
                    x += 40;
                }
                else if (i == currentCard)
                {
                    x += 188;
                    cards[i].transform.localPosition = Vector3.Lerp(cards[i].transform.localPosition, new Vector3(x - 288, 0, 0), Time.deltaTime * 5);
                    // The phase ends when the chosen card is within 1 unit of its target, even if
                    // the other cards are still easing into place.
                    if (Vector3.Distance(cards[i].transform.localPosition, new Vector3(x - 288, 0, 0)) < 1)
                    {
                        cardSelecting = false;
                        cardRotating = true;
                    }
                    x += 228;
                }
                else if (i > currentCard)
                {
                    cards[i].transform.localPosition = Vector3.Lerp(cards[i].transform.localPosition, new Vector3(x - 288, 0, 0), Time.deltaTime * 5);
                    x += 40;
                }
            }
        }
        else if (cardRotating)
        {
            // Squeezes the x scale toward 0; below 0.01 the back "pattern" is hidden so the letter
            // face shows as the card widens again.
            cards[currentCard].transform.localScale = Vector3.Lerp(cards[currentCard].transform.localScale, new Vector3(0, 1, 1), Time.deltaTime * 5);
            if (cards[currentCard].transform.localScale.x < 0.01f)
            {
                GetChild.Object(cards[currentCard], "pattern").SetActive(false);
                SoundManager.ins.PlayFromPool(AudioType.BONUS);
                cardRotating = false;
                cardOpening = true;
            }
        }
        else if (cardOpening)
        {
            // Reopens at twice the closing speed. Once all flags are false, Update idles while
            // GotoWord runs.
            cards[currentCard].transform.localScale = Vector3.Lerp(cards[currentCard].transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 10);
            if (cards[currentCard].transform.localScale.x >= 0.99f)
            {
                cardOpening = false;
                StartCoroutine(GotoWord());
            }
        }
    }

    void InitCards()
    {
        gameReady = false;
        cardOpening = false;
        cardRotating = false;
        cardSelecting = false;

        // Lays the cards 115 apart, shows their backs and restores the letter child that GotoWord
        // moved, shrank and hid. Letters are drawn independently, so duplicates and already-found
        // letters can appear.
        for (int i = 0; i < cards.Length; i++)
        {
            GetChild.Object(cards[i], "pattern").SetActive(true);
            cards[i].transform.localPosition = new Vector3(i * 115 - 288, 0, 0);
            cards[i].transform.localScale = Vector3.one;

            GetChild.Object(cards[i], "letter").SetActive(true);
            GetChild.Object(cards[i], "letter").transform.localPosition = new Vector3(5, -10, 0);
            GetChild.Object(cards[i], "letter").transform.localScale = Vector3.one;
            GetChild.Label(cards[i], "letter").text = currentWord.Substring(Random.Range(0, currentWord.Length), 1);
        }
    }

    void InitWord()
    {
        currentWord = UserPrefs.GetString("TargetWord", "");
        // Found flags are stored per letter, not per position, so repeated letters turn orange
        // together. Slots past the word's length are blanked.
        for (int i = 0; i < letters.Length; i++)
        {
            if (i < currentWord.Length)
            {
                string letter = currentWord.Substring(i, 1);
                letters[i].text = letter;
                if (UserPrefs.GetBool(currentWord + "_" + letter, false))
                    letters[i].color = Colors.gameOrange;
                else
                    letters[i].color = Colors.darkGray;
            }
            else
                letters[i].text = "";
        }
        prize = new WheelItem();
        prize.prizeType = PrizeTypes.Coin;
        // Pays 5000 coins per letter: a 6-letter word gives 30000, shown with group separators by
        // {0:n0}.
        prize.prize = currentWord.Length * 5000;

        prizeLabel.text = string.Format("{0:n0}[FED518]©[-]", prize.prize);
    }

    void SelectNewWord()
    {
        // The integer Random.Range excludes its upper bound, so any index of words can be chosen.
        // Clearing each letter's flag stops earlier progress on the same word from carrying over.
        currentWord = words[Random.Range(0, words.Length)];
        UserPrefs.SetString("TargetWord", currentWord);
        for (int i = 0; i < currentWord.Length; i++)
            UserPrefs.SetBool(currentWord + "_" + currentWord.Substring(i, 1), false);
    }

    bool CheckWord()
    {
        bool ok = true;
        // Returns true only when every letter's flag is set.
        for (int i = 0; i < currentWord.Length; i++)
            if (!UserPrefs.GetBool(currentWord + "_" + currentWord.Substring(i, 1), false))
                ok = false;
        return ok;
    }

    public void Show()
    {
        SoundManager.ins.FadeOutMusic();
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        RefreshTickets();
        popupState = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        // Closing is refused while a card is animating. During GotoWord's flight it is allowed,
        // and the flight then aborts.
        if (cardSelecting || cardRotating || cardOpening) return;
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        SoundManager.ins.FadeInMusic();
        popupState = false;
        anim.Play("PopupClose");
    }

    public void BtnCard(GameObject obj)
    {
        // Accepts a click only when idle and no round is paid for, so the inner !gameReady check
        // always passes.
        if (!gameReady && !cardOpening && !cardRotating && !cardSelecting)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            if (!gameReady)
            {
				// Pays for the round, refreshes the menu's currency display and records the bonus
				// event.
				if (MainManager.playerTicket >= gamePrice) {
					MainManager.playerTicket--;
					MenuManager.ins.RefreshCoin ();
					PlayCenter.IncrementEvent (Events.BONUS_OYNANDI, 1);
					gameReady = true;
				} else {
					MessageBox.Show ("NoTicketsLeft", MessageBoxTypes.YesNo, AlertTypes.Warning);
					// Confirming the message opens the ticket store.
					MessageBox.messageOk += ()=>
					{
						StoreManager.ins.Show (ListTypes.Ticket);
					};
				}
            }
            if (gameReady)
            {
                // The card index comes from the object name; any other name keeps the previous
                // currentCard.
                if (obj.name == "card0")
                {
                    currentCard = 0;
                }
                else if (obj.name == "card1")
                {
                    currentCard = 1;
                }
                else if (obj.name == "card2")
                {
                    currentCard = 2;
                }
                else if (obj.name == "card3")
                {
                    currentCard = 3;
                }
                else if (obj.name == "card4")
                {
                    currentCard = 4;
                }
                else if (obj.name == "card5")
                {
                    currentCard = 5;
                }
                cardOpening = false;
                cardRotating = false;
                cardSelecting = true;
                GarnodorTools.Analytics.LogEvent("Bonus Oyunlar", "Kelime Tamamla", "Kart Seçti");
            }
        }
    }

    public void BtnBonusWeel()
    {
        Close();
        // Opens the other popup 0.2 seconds after this one begins closing.
        Invoke("OpenBonusWheel", 0.2f);
    }

    public void BtnBonusFind()
    {
        Close();
        Invoke("OpenBonusFind", 0.2f);
    }

    void OpenBonusWheel()
    {
        WheelManager.ins.Show();
    }

    void OpenBonusFind()
    {
        FindManager.ins.Show();
    }

    IEnumerator GotoWord()
    {
        yield return new WaitForSeconds(1);

        // Targets the first slot whose text matches the card letter, or slot 0 if none matches.
        int letterId = 0;
        for (int i = 0; i < letters.Length; i++)
            if (GetChild.Label(cards[currentCard], "letter").text == letters[i].text)
            {
                letterId = i;
                break;
            }
        Transform letterTransform = letters[letterId].transform;
        Transform cardLetterTransform = GetChild.Object(cards[currentCard], "letter").transform;
        // Moves 2 world units per second and shrinks toward 0.4 scale until within 0.003 of the
        // slot.
        while (Vector3.Distance(cardLetterTransform.position, letterTransform.position) > 0.003f)
        {
            cardLetterTransform.position = Vector3.MoveTowards(cardLetterTransform.position, letterTransform.position, Time.deltaTime * 2);
            cardLetterTransform.localScale = Vector3.MoveTowards(cardLetterTransform.localScale, new Vector3(0.4f, 0.4f, 0.4f), Time.deltaTime * 3);
            // Closing the popup aborts the flight, so the letter is not marked found and the
            // cards are dealt again.
            if (popupState)
                yield return new WaitForEndOfFrame();
            else
            {
                InitCards();
                yield break;
            }
        }
        // Hides the flown letter; the next InitCards shows it again.
        cardLetterTransform.gameObject.SetActive(false);
        // Marks the letter found, and InitWord then recolours every slot that holds it.
        UserPrefs.SetBool(currentWord + "_" + GetChild.Label(cards[currentCard], "letter").text, true);
        InitWord();
        yield return new WaitForSeconds(1);
        if (CheckWord())
        {
            // The prize is shown before SelectNewWord and InitWord replace it with the new word's
            // value.
            PrizeBox.ins.Show(prize, true);
            SelectNewWord();
            InitWord();
            GarnodorTools.Analytics.LogEvent("Bonus Oyunlar", "Kelime Tamamla", prize.prizeType.ToString());
        }
        // Dealing again clears gameReady, so the next pick needs another ticket.
        InitCards();
        yield break;
    }

    public void RefreshTickets()
    {
        // Prefixes the ticket count with a colour-tagged symbol.
        tickets.text = "[5bac2f]®[-]"+MainManager.playerTicket;
    }
}
