/*
 * Shows the prize won on the wheel. Coin and ticket prizes are credited, shown as text and closed
 * automatically after three seconds, while a ball prize unlocks the ball and shows it through a
 * separate camera until the player confirms. BtnOk then takes the player to that ball, closing the
 * wheel first if it is open.
 */
using UnityEngine;

public class PrizeBox : MonoBehaviour
{
    static PrizeBox _ins;
    public static PrizeBox ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<PrizeBox>();
            }
            return _ins;
        }
    }

    /// <summary>
    /// Ball index of the prize on screen, or -1 for coin and ticket prizes; BtnOk uses it to decide
    /// whether to navigate.
    /// </summary>
    private int currentBall = -1;

    public UILabel msgLabel;
    public GameObject ballCam;

    [HideInInspector]
    public bool popupState = false;

    Animator anim;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();

        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<UIPanel>().alpha = 0;
    }

    /// <summary>
    /// With add set to false, the prize is displayed without being credited again.
    /// </summary>
    public void Show(WheelItem item, bool add = true)
    {
        currentBall = -1;

        if (item.prizeType == PrizeTypes.Coin)
        {
            if (add)
                MainManager.playerCoin += item.prize;

            msgLabel.gameObject.SetActive(true);
            msgLabel.text = item.prize + "[FED518]©[-]";
            ballCam.SetActive(false);
            ballCam.camera.depth = 2;

            // Sound tier by amount: above 700 coins plays the mega sound, above 400 the big one,
            // anything else the normal one; for example, 500 coins plays WIN_BIG.
            if (item.prize > 700)
                SoundManager.ins.PlayFromPool(AudioType.WIN_MEGA);
            else if (item.prize > 400)
                SoundManager.ins.PlayFromPool(AudioType.WIN_BIG);
            else
                SoundManager.ins.PlayFromPool(AudioType.WIN_NORMAL);

            Invoke("Close", 3);
            GarnodorTools.Analytics.LogEvent("Ödül Çarkı", "Coin", item.prize.ToString());
        }
        else if (item.prizeType == PrizeTypes.Ticket)
        {
            if (add)
                MainManager.playerTicket += item.prize;

            msgLabel.gameObject.SetActive(true);
            msgLabel.text = item.prize + "[5bac2f]®[-]";
            ballCam.SetActive(false);
            ballCam.camera.depth = 2;

            // Tickets use the same tiers with smaller thresholds: above 2 is mega, above 1 is big,
            // anything else normal.
            if (item.prize > 2)
                SoundManager.ins.PlayFromPool(AudioType.WIN_MEGA);
            else if (item.prize > 1)
                SoundManager.ins.PlayFromPool(AudioType.WIN_BIG);
            else
                SoundManager.ins.PlayFromPool(AudioType.WIN_NORMAL);

            Invoke("Close", 3);
            GarnodorTools.Analytics.LogEvent("Ödül Çarkı", "Bilet", item.prize.ToString());
        }
        else
        {
            currentBall = item.ball;
            BallController.ins.balls[item.ball].Unlock();
            MenuManager.ins.ShowBall(item.ball);
            ballCam.SetActive(true);
            // The ball camera gets depth 4 while a ball prize is shown; Close sets it back to 2.
            ballCam.camera.depth = 4;
            msgLabel.gameObject.SetActive(false);
            SoundManager.ins.PlayFromPool(AudioType.WIN_CAR);
            GarnodorTools.Analytics.LogEvent("Ödül Çarkı", "Top", "Top_" + item.ball);
        }

        MenuManager.ins.RefreshCoin();

        popupState = true;
        anim.Play("PrizeBoxOpen");
    }

    public void Close()
    {
        // Cancels the pending automatic close so that the button and the timer do not both run it;
        // the popupState check makes a repeated call do nothing.
        CancelInvoke();
        if (popupState)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
            ballCam.SetActive(false);
            ballCam.camera.depth = 2;

            popupState = false;
            anim.Play("PrizeBoxClose");
        }
    }

    public void BtnOk()
    {
        Close();
        if (currentBall > -1)
        {
            if (WheelManager.ins.popupState)
                WheelManager.ins.Close();

            MenuManager.ins.GotoBall(currentBall);
        }
    }
}
