/*
 * Shows one modal popup at a time, with localized text, a button layout chosen by MessageBoxTypes
 * and an alert sound, and queues one-button messages that arrive while another box is open.
 * Everything is static, so Awake on the scene instance must run first: it caches the child
 * widgets, the animator and the three queue lists that Show and the rest use. Callers attach to
 * messageOk or messageCancel after calling Show. The buttons go through Ok or Cancel, which close
 * the box, fire the matching event and then let Dismiss show the next queued message after a short
 * coroutine delay.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MessageBox : MonoBehaviour
{
    /// <summary>
    /// Fired by Ok after the box has closed; its handlers stay attached until the next Show that
    /// finds no box open.
    /// </summary>
    public static event Action messageOk;
    public static event Action messageCancel;

    private static GameObject messageBox = null;
    private static GameObject btnOk;
    private static GameObject btnCancel;
    private static GameObject btnFull;
    private static GameObject waiting;
    private static UILabel messageText;
    private static UILabel btnOkLabel;
    private static UILabel btnCancelLabel;
    private static UILabel btnFullLabel;
    private static Animator anim;

    /// <summary>
    /// Three parallel queues: entry i of each list belongs to the same pending message, so entries
    /// are always added and removed in all three together.
    /// </summary>
    static List<string> logMessage;
    static List<MessageBoxTypes> logMessType;
    static List<AlertTypes> logAlertType;

    /// <summary>
    /// Type of the box on screen, where None means closed; Show reads it to decide between queuing
    /// and replacing.
    /// </summary>
    public static MessageBoxTypes messageType = MessageBoxTypes.None;
    public static bool popupState = false;

    private static MessageBox instance;
    void Awake()
    {
        instance = this;
        messageBox = transform.FindChild("Popup").gameObject;
        btnOk = messageBox.transform.FindChild("ButtonOk").gameObject;
        btnCancel = messageBox.transform.FindChild("ButtonCancel").gameObject;
        btnFull = messageBox.transform.FindChild("ButtonFull").gameObject;
        waiting = messageBox.transform.FindChild("Waiting").gameObject;
        messageText = messageBox.transform.FindChild("Text").GetComponent<UILabel>();
        btnOkLabel = btnOk.transform.FindChild("Text").GetComponent<UILabel>();
        btnCancelLabel = btnCancel.transform.FindChild("Text").GetComponent<UILabel>();
        btnFullLabel = btnFull.transform.FindChild("Text").GetComponent<UILabel>();
        anim = GetComponent<Animator>();

        logMessage = new List<string>();
        logMessType = new List<MessageBoxTypes>();
        logAlertType = new List<AlertTypes>();

        // Starts hidden and fully transparent until Show plays the open animation.
        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<UIPanel>().alpha = 0;
    }

    public static void Show(string messageKey, MessageBoxTypes type, AlertTypes alert)
    {
        // With no box open, handlers left from the previous message are dropped, so subscribers
        // must attach after this call or they are lost.
        if (messageType == MessageBoxTypes.None)
        {
            ClearEvents();
        }
        else if (messageType != MessageBoxTypes.Wait)
        {
            // While a box other than Wait is open, a one-button message is queued instead of
            // replacing it, while OkCancel and YesNo fall through and replace the current box.
            // Example: an OnlyOk arriving over an open OkCancel box goes to the end of the queue
            // and appears only after that box is answered.
            if (type == MessageBoxTypes.OnlyCancel || type == MessageBoxTypes.OnlyOk)
            {
                logMessage.Add(messageKey);
                logMessType.Add(type);
                logAlertType.Add(alert);
                return;
            }
        }

        // The type is recorded before branching, so a call with None also marks the box as closed
        // for later Show calls.
        messageType = type;
        if (type != MessageBoxTypes.None)
        {
            anim.Play("PopupOpen");

            // mesaj kutusuna yazı ekle
            messageText.text = Localization.Get(messageKey);

            // The spinner is hidden by default, and only the Wait branch turns it back on.
            waiting.SetActive(false);

            if (type == MessageBoxTypes.OkCancel)
            {
                btnOkLabel.text = Localization.Get("BtnOk");
                btnCancelLabel.text = Localization.Get("Cancel");
                btnOk.SetActive(true);
                btnCancel.SetActive(true);
                btnFull.SetActive(false);
            }
            else if (type == MessageBoxTypes.YesNo)
            {
                btnOkLabel.text = Localization.Get("BtnYes");
                btnCancelLabel.text = Localization.Get("BtnNo");
                btnOk.SetActive(true);
                btnCancel.SetActive(true);
                btnFull.SetActive(false);
            }
            else if (type == MessageBoxTypes.OnlyOk)
            {
                // One-button layouts use the wide ButtonFull instead of the paired buttons; its
                // label depends on whether it answers Ok or Cancel.
                btnFullLabel.text = Localization.Get("BtnOk");
                btnOk.SetActive(false);
                btnCancel.SetActive(false);
                btnFull.SetActive(true);
            }
            else if (type == MessageBoxTypes.OnlyCancel)
            {
                btnFullLabel.text = Localization.Get("Cancel");
                btnOk.SetActive(false);
                btnCancel.SetActive(false);
                btnFull.SetActive(true);
            }
            else if (type == MessageBoxTypes.Wait)
            {
                // Wait shows only the spinner and no button, so it has to be closed from code
                // through Close or Dismiss; a new message is never queued behind a Wait box.
                waiting.SetActive(true);

                btnOk.SetActive(false);
                btnCancel.SetActive(false);
                btnFull.SetActive(false);
            }

            // AlertTypes.None, and any value not listed here, plays no sound.
            if (alert == AlertTypes.Info)
            {
                SoundManager.ins.PlayFromPool(AudioType.UI_POPUP);
            }
            else if (alert == AlertTypes.Warning)
            {
                SoundManager.ins.PlayFromPool(AudioType.UI_WARNING);
            }
            else if (alert == AlertTypes.Stop)
            {
                SoundManager.ins.PlayFromPool(AudioType.UI_STOP);
            }
            else if (alert == AlertTypes.Congrats)
            {
                SoundManager.ins.PlayFromPool(AudioType.UI_SUPRISE);
            }

            // mesaj kutusunu ac
            popupState = true;
        }
        else
        {
            anim.Play("PopupClose");
            popupState = false;
        }
    }

    public static void Show(string messageKey, MessageBoxTypes type)
    {
        Show(messageKey, type, AlertTypes.Info);
    }

    public static void Show(string messageKey)
    {
        Show(messageKey, MessageBoxTypes.OnlyOk, AlertTypes.Info);
    }

    /// <summary>
    /// Maps the open box to the answer its close action stands for: OnlyCancel and OkCancel answer
    /// Cancel, OnlyOk and YesNo answer Ok, and Wait or None are only dismissed, with no event
    /// fired.
    /// </summary>
    public static void Close()
    {
        if (messageType == MessageBoxTypes.OnlyCancel || messageType == MessageBoxTypes.OkCancel)
        {
            Cancel();
        }
        else if (messageType == MessageBoxTypes.OkCancel || messageType == MessageBoxTypes.OnlyOk || messageType == MessageBoxTypes.YesNo)
        {
            Ok();
        }
        else
        {
            Dismiss();
        }
    }

    /// <summary>
    /// Closes the box if it is open, then, if messages are queued, starts the delayed display of
    /// the next one through the scene instance.
    /// </summary>
    public static void Dismiss()
    {
        if (popupState)
        {
            Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);
        }
        if (logMessage.Count > 0)
        {
            instance.SetNext();
        }
    }

    public void SetNext()
    {
        StartCoroutine(ShowNext());
    }

    /// <summary>
    /// Waits 0.2 seconds, then shows the oldest queued entry and removes it from all three lists;
    /// because messageType is normally None by then, Show clears the old handlers and displays the
    /// entry at once.
    /// </summary>
    static IEnumerator ShowNext()
    {
        yield return new WaitForSeconds(.2f);

        Show(logMessage[0], logMessType[0], logAlertType[0]);

        logMessage.RemoveAt(0);
        logMessType.RemoveAt(0);
        logAlertType.RemoveAt(0);
    }

    static void ClearEvents()
    {
        if (messageCancel != null)
        {
            messageCancel = null;
        }

        if (messageOk != null)
        {
            messageOk = null;
        }
    }

    /// <summary>
    /// Closes before firing the event, so an Ok handler that opens a new box finds messageType None
    /// and is not queued; it then plays the button sound and moves on to any queued message.
    /// </summary>
    public static void Ok()
    {
        Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);
        if (messageOk != null)
        {
            messageOk();
        }
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        Dismiss();
    }

    /// <summary>
    /// Same order as Ok, but fires messageCancel and plays the back sound.
    /// </summary>
    public static void Cancel()
    {
        Show(string.Empty, MessageBoxTypes.None, AlertTypes.None);
        if (messageCancel != null)
        {
            messageCancel();
        }
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        Dismiss();
    }

    /// <summary>
    /// Button callbacks for the scene that forward to the static handlers.
    /// </summary>
    public void BtnOk()
    {
        MessageBox.Ok();
    }

    public void BtnCancel()
    {
        MessageBox.Cancel();
    }
}
