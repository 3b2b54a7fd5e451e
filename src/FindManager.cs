/*
 * Runs the find-and-win popup, in which the player pays one ticket and then reveals hidden prizes
 * until one prize has turned up three times. Init draws a session of four distinct prizes through
 * ChooseWinningPiece and resets every slot. BtnPrize charges the ticket and starts the OpenPrize
 * coroutine. OpenPrize assigns one of the session prizes to the clicked slot at random and counts
 * how often each prize has appeared. The rotating flag, which OpenPrize holds for its whole run,
 * blocks both clicks and closing. gameReady marks the game as paid until the next Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FindManager : MonoBehaviour {
    #region Singleton

    private static FindManager _ins;

    public static FindManager ins
    {
        get
        {
            if (_ins == null)
                _ins = GameObject.FindObjectOfType<FindManager>();

            return _ins;
        }
    }

    #endregion
    
    const int gamePrice = 1;
    public UILabel tickets;
    public UILabel label;
    public Color[] colors;
    public GameObject[] prizeObjs;


    public WheelItem[] prizeItems;

    [HideInInspector] public bool popupState;

    private Animator anim;
    /// <summary>
    /// The four prizes drawn for the current round. Slot reveals pick from these only, so the round
    /// ends once one of them has been revealed three times.
    /// </summary>
    private List<WheelItem> sessionPrizes;

    /// <summary>
    /// Set while OpenPrize runs. While it is set, BtnPrize and Close return early, so a second
    /// reveal or a close cannot interleave with the animation.
    /// </summary>
    private bool rotating;
    /// <summary>
    /// True once the ticket for the current round has been paid. It stays true across reveals so
    /// that only the first click of a round costs a ticket, and Init clears it.
    /// </summary>
    private bool gameReady;

    void Start()
    {
        anim = GetComponent<Animator>();

        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<UIPanel>().alpha = 0;
        // "[5bac2f]…[-]" is NGUI colour markup that tints the ticket price inside the localized
        // sentence.
        label.text = Localization.Get("FindWinComment").Replace("%1", "[5bac2f]" + gamePrice + " " + Localization.Get("Ticket") + "[-]");

        Init();
    }
    

    private void Init()
    {

        gameReady = false;
        sessionPrizes = ChooseWinningPiece(4);
        for (int i = 0; i < prizeObjs.Length; i++)
        {
            GetChild.Object(prizeObjs[i], "Prize").SetActive(false);
            // Each slot is put back to the closed ball: the prize is hidden, the spin animation is
            // stopped and its rotation reset, and the sprite goes back to "big_ball". Without
            // this, a finished round would leave its revealed prizes visible.
            GetChild.Object(prizeObjs[i], "spin").animation.Stop();
            GetChild.Object(prizeObjs[i], "spin").transform.localRotation = Quaternion.identity;
            GetChild.Sprite(prizeObjs[i], "spin").spriteName = "big_ball";
            GetChild.Label(prizeObjs[i], "id").text = i.ToString();
        }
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
        if (rotating) return;
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        SoundManager.ins.FadeInMusic();
        popupState = false;
        anim.Play("PopupClose");
    }

    public void BtnPrize(GameObject obj)
    {
        if (rotating) return;
        // A slot whose prize is already shown cannot be clicked again, so it neither costs a
        // ticket nor adds to a prize's count.
        if (GetChild.Object(obj, "Prize").activeSelf) return;

        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        // The ticket is only taken on the first click of a round. When the player has too few
        // tickets, gameReady stays false, no reveal starts, and choosing OK in the message opens
        // the ticket store.
        if (!gameReady)
        {
            if (MainManager.playerTicket >= gamePrice)
            {
                MainManager.playerTicket -= gamePrice;
                MenuManager.ins.RefreshCoin();
                PlayCenter.IncrementEvent("FIND_AND_WIN_EVENT_ID", 1);
                gameReady = true;
            }
            else
            {
                MessageBox.Show("NoTicketsLeft", MessageBoxTypes.YesNo, AlertTypes.Warning);
                MessageBox.messageOk += delegate { StoreManager.ins.Show(ListTypes.Ticket); };
            }
        }
        if (gameReady)
            StartCoroutine(OpenPrize(obj));
    }

    public void BtnBonusWeel()
    {
        Close();
        Invoke("OpenBonusWheel", .2f);
    }

    public void BtnBonusWord()
    {
        Close();
        Invoke("OpenBonusWord", .2f);
    }

    private void OpenBonusWheel()
    {
        WheelManager.ins.Show();
    }

    private void OpenBonusWord()
    {
        WordManager.ins.Show();
    }

    IEnumerator OpenPrize(GameObject obj)
    {
        rotating = true;
        GetChild.Sprite(obj, "spin").spriteName = "big_ball_spin";
        GetChild.Object(obj, "spin").animation.Play();
        yield return new WaitForSeconds(1);
        SoundManager.ins.PlayFromPool(AudioType.BONUS);

        // Any of the session prizes can land on any slot, and repeats are allowed, which is how a
        // prize reaches three reveals. The colour is picked by this same position, so colors needs
        // at least as many entries as sessionPrizes.
        int currentPrize = UnityEngine.Random.Range(0, sessionPrizes.Count);

        GetChild.Sprite(obj, "Prize").color = colors[currentPrize];
        if (sessionPrizes[currentPrize].prizeType == PrizeTypes.Coin)
            GetChild.Label(obj, "Prize", "value").text = sessionPrizes[currentPrize].prize + "[FED518]©[-]";
        else if (sessionPrizes[currentPrize].prizeType == PrizeTypes.Ticket)
            GetChild.Label(obj, "Prize", "value").text = sessionPrizes[currentPrize].prize + "[5bac2f]®[-]";
        else if (sessionPrizes[currentPrize].prizeType == PrizeTypes.FreeBall)
            GetChild.Label(obj, "Prize", "value").text = Localization.Get("FreeBall");
        else if (sessionPrizes[currentPrize].prizeType == PrizeTypes.Badge)
            GetChild.Label(obj, "Prize", "value").text = Localization.Get("FreeBadge").Replace("%1", sessionPrizes[currentPrize].prize + "");

        GetChild.Object(obj, "spin").animation.Stop();
        GetChild.Object(obj, "Prize").SetActive(true);

        // On the drawn copies percent counts how often each was revealed; ChooseWinningPiece
        // leaves it at 0.
        sessionPrizes[currentPrize].percent++;
        // On the third reveal of one prize, the code waits a second, awards that prize through
        // PrizeBox, logs it, and calls Init to start a new paid round. For example, reveals of A,
        // B, A, C, A end the round on the fifth slot with prize A.
        if (sessionPrizes[currentPrize].percent == 3)
        {
            yield return new WaitForSeconds(1);
            PrizeBox.ins.Show(sessionPrizes[currentPrize], true);
            GarnodorTools.Analytics.LogEvent("Bonus Oyunlar", "Bul Kazan", sessionPrizes[currentPrize].prizeType.ToString());
            Init();
        }
        rotating = false;
    }

    public void RefreshTickets()
    {
        tickets.text = "[5bac2f]®[-]" + MainManager.playerTicket;
    }

    public List<WheelItem> ChooseWinningPiece(int count)
    {
        // Builds a weighted pool in which each prize item appears once per point of its percent.
        // With percents 3 and 1 the pool has four entries, so the first item is drawn three times
        // out of four.
        List<WheelItem> source = new List<WheelItem>();
        for (int i = 0; i < prizeItems.Length; i++)
            for (int k = 0; k < prizeItems[i].percent; k++)
                source.Add(prizeItems[i]);

        List<WheelItem> ret = new List<WheelItem>();
        for (int i = 0; i < count; i++)
        {
            // Each draw has to be unique by id and cannot be a free ball the player already owns.
            // Drawn entries are copied, so the counting in OpenPrize never changes prizeItems.
            int index = UnityEngine.Random.Range(0, source.Count);
            // Prizes are kept unique by id, and free balls the player already owns are redrawn.
            while (ret.Exists(item => item.id == source[index].id) || source[index].prizeType == PrizeTypes.FreeBall && BallController.ins.balls[source[index].ball].available)
                index = UnityEngine.Random.Range(0, source.Count);

            ret.Add(new WheelItem { prizeType = source[index].prizeType, prize = source[index].prize, ball = source[index].ball, id = source[index].id });
        }
        return ret;
    }
}
